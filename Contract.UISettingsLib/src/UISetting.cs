using Contract.Common;
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Contract.UISettingsLib
{
    /// <summary>
    /// A single named UI setting.
    /// </summary>
    [Serializable]
    [DataContract]
    public class UISetting : IEquatable<UISetting>, ICloneable
    {
        /// <summary>
        /// DefaultValue only documents the empty default for designers and serializers; the
        /// constructor below is what actually sets it.
        /// </summary>
        [DataMember(Order = 1), DefaultValue("")]
        public string Property { get; set; }

        [DataMember(Order = 2), DefaultValue(0)]
        public int Value { get; set; }

        [DataMember(Order = 3), DefaultValue(false)]
        public bool State { get; set; }

        [DataMember(Order = 4), DefaultValue("")]
        public string StringValue { get; set; }

        /// <summary>
        /// Start every member at its declared default so Equals and GetHashCode never see a null
        /// string on a freshly built setting.
        /// </summary>
        public UISetting()
        {
            Property = string.Empty;
            Value = 0;
            State = false;
            StringValue = "";
        }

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
        public UISetting Clone()
        {
            return this.Copy();
        }


        #region Copy Constructor

        /// <summary>
        /// Copy constructor for a UI setting.
        /// </summary>
        /// <param name="other">The object to copy from.</param>
        public UISetting(UISetting other)
        {
            // Strings are immutable and the rest are value types, so copying the four members
            // gives a fully independent instance.
            this.Property = other.Property;
            this.Value = other.Value;
            this.State = other.State;
            this.StringValue = other.StringValue;
        }

        #endregion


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
                // StringValue is left out of the hash; that is still consistent because Equals
                // compares it too, so equal settings hash alike, they just spread less.
                return (((19 * 87) + this.Property.GetHashCode()) * 87 + Value.GetHashCode()) * 87 + State.GetHashCode();
            }
        }


        /// <summary>
        /// Determines whether the specified System.Object is equal to the current System.Object. 
        /// </summary>
        /// <param name="obj">The object to compare with the current object.</param>
        /// <returns>true if the specified object is equal to the current object; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            var value = obj as UISetting;
            if (value == null)
            {
                return false;
            }

            return this.Equals(value);
        }


        /// <summary>
        /// Equality comparison for the specified type. 
        /// </summary>
        public bool Equals(UISetting other)
        {
            // Property and StringValue are dereferenced directly, so a null in either on this
            // instance throws; the constructor sets both to empty strings, but a setter or
            // deserializer can still put null there.
            return (other != null) && this.Property.Equals(other.Property) && this.Value.Equals(other.Value) && this.State.Equals(other.State) && this.StringValue.Equals(other.StringValue);
        }


        /// <summary>
        /// Returns a description of the UI setting. 
        /// </summary>
        /// <returns>A string that represents the current UI setting.</returns>
        public override string ToString()
        {
            return "Property :" + this.Property + Environment.NewLine + "Value: " + this.Value + Environment.NewLine +
                "State: " + this.State + Environment.NewLine + "StringValue: " + this.StringValue;
        }
    }
}
