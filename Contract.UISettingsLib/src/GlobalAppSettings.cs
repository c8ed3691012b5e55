using Contract.Common;
using System;
using System.Runtime.Serialization;

namespace Contract.UISettingsLib
{
    /// <summary>
    /// Application-wide settings.
    /// </summary>
    [Serializable]
    [DataContract]
    public class GlobalAppSettings : IEquatable<GlobalAppSettings>, ICloneable
    {
        /// <summary>
        /// Order fixes this member's position in the data contract; keep it stable so stored or
        /// sent settings still read back.
        /// </summary>
        [DataMember(Order=1)]
        public bool IsChromaStudioEnabled { get; set; }
          

        /// <summary>
        /// ICloneable
        /// </summary>
        object ICloneable.Clone()
        {
            return this.Clone();
        }

        /// <summary>
        /// Support deep (instead of shallow) cloning. 
        /// </summary>
        public GlobalAppSettings Clone()
        {
            // Copy comes from Contract.Common and is not shown here; this method only narrows its
            // result to GlobalAppSettings.
            return this.Copy();
        }


        /// <summary>
        /// Serves as a hash function for a particular type. 
        /// </summary>
        /// <returns>
        /// A hash code for the current System.Object.
        /// </returns>
        public override int GetHashCode()
        {
            unchecked
            {
                // The hash uses only IsChromaStudioEnabled, the same field Equals compares, so
                // equal settings always hash alike; add any new member to both.
                return (19 * 87) + IsChromaStudioEnabled.GetHashCode();
            }
        }


        /// <summary>
        /// Determines whether the specified System.Object is equal to the current System.Object. 
        /// </summary>
        /// <param name="obj">The object to compare with the current object.</param>
        /// <returns>true if the specified object is equal to the current object; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            var value = obj as GlobalAppSettings;
            if (value == null)
            {
                return false;
            }

            return this.Equals(value);
        }


        /// <summary>
        /// Equality comparison for the specified type. 
        /// </summary>
        public bool Equals(GlobalAppSettings other)
        {
            // A null other gives false rather than throwing, matching the object overload.
            return (other != null) && IsChromaStudioEnabled.Equals(other.IsChromaStudioEnabled);
        }


        /// <summary>
        /// Returns a description of the application-wide settings. 
        /// </summary>
        /// <returns>A string that represents the current settings.</returns>
        public override string ToString()
        {
            return "IsChromaStudioEnabled: " + IsChromaStudioEnabled.ToString();
        }
    }
}
