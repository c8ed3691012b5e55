/*
 * Holds a profile reference by display name and ProfileId, where Guid.Empty means no profile is
 * assigned. Identity rests on ProfileId alone: Equals and GetHashCode ignore Name, so two entries
 * with different names but the same id are equal.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Contract.OnBoardMemLib
{
    [Serializable]
    [DataContract]
    public class OnBoardProfile : ICloneable, IEquatable<OnBoardProfile>
    {
        [DataMember(Order = 1)]
        [DefaultValue("")]
        public string Name { get; set; }

        [DataMember(Order = 2)]
        public Guid ProfileId { get; set; }

        /// <summary>
        /// XmlSerializer writes ProfileId only when it is set; HasValue applies the same Guid.Empty
        /// test for callers.
        /// </summary>
        public bool ShouldSerializeProfileId()
        {
            return !ProfileId.Equals(Guid.Empty);
        }

        #region Constructor

        public OnBoardProfile()
        {
            Name = "";
            ProfileId = Guid.Empty;
        }

        #endregion

        #region ICloneable implementation

        object ICloneable.Clone()
        {
            return Clone();
        }

        public OnBoardProfile Clone()
        {
            return this.Copy();
        }

        public bool HasValue()
        {
            return !ProfileId.Equals(Guid.Empty);
        }

        /// <summary>
        /// Copies Name and ProfileId; throws if other is null.
        /// </summary>
        public OnBoardProfile(OnBoardProfile other)
        {
            Name = other.Name;
            ProfileId = other.ProfileId;
        }

        #endregion

        #region IEquatable implementation

        public override int GetHashCode()
        {
            unchecked
            {
                int hash = 19;
                // With ProfileId hash p the result is 1653 + p, wrapping on overflow.
                hash = hash * 87 + ProfileId.GetHashCode();

                return hash;
            }
        }

        public override bool Equals(object obj)
        {
            OnBoardProfile other = obj as OnBoardProfile;
            if (other == null)
            {
                return false;
            }

            return Equals(other);
        }

        public bool Equals(OnBoardProfile other)
        {
            if (other == null)
            {
                return false;
            }

            if (!ProfileId.Equals(other.ProfileId))
            {
                return false;
            }

            return true;
        }

        public override string ToString()
        {
            // Name is printed here even though it plays no part in equality.
            return "Profile Name: " + Name + Environment.NewLine +
                "Profile Id: " + ProfileId;
        }

        #endregion
    }
}
