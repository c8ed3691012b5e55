/*
 * Models a single slot in the on-board memory list, pairing its position with a Profile and an
 * identifier string. OnBoardMem compares slot lists through this Equals, so Index, Profile and
 * IxtelinID all decide whether two memory layouts match.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Contract.OnBoardMemLib
{
    /// <summary>
    /// One numbered memory slot holding a profile and an IxtelinID string.
    /// </summary>
    [Serializable]
    [DataContract]
    public class OnBoardMemSlot : ICloneable, IEquatable<OnBoardMemSlot>
    {
        /// <summary>
        /// Defaults to 0; XmlSerializer omits the element when it is 0 because of DefaultValue.
        /// </summary>
        [DataMember(Order = 1)]
        [DefaultValue(0)]
        public int Index { get; set; }

        /// <summary>
        /// Written only by DataContractSerializer; XmlSerializer skips it, so a slot read back from
        /// XML keeps the fresh Profile the constructor created.
        /// </summary>
        [DataMember(Order = 2)]
        [XmlIgnore]
        public Contract.Common.Profile Profile { get; set; }

        [DataMember(Order = 3)]
        [DefaultValue("")]
        public string IxtelinID { get; set; }

        public OnBoardMemSlot()
        {
            Index = 0;
            Profile = new Contract.Common.Profile();
            IxtelinID = "";
        }

        #region ICloneable implementation

        object ICloneable.Clone()
        {
            return Clone();
        }
        
        public OnBoardMemSlot Clone()
        {
            return this.Copy();
        }

        /// <summary>
        /// Copies the three fields by assignment; other must not be null.
        /// </summary>
        public OnBoardMemSlot(OnBoardMemSlot other)
        {
            Index = other.Index;
            Profile = other.Profile;
            IxtelinID = other.IxtelinID;
        }

        #endregion

        #region IEquatable implementation

        public override int GetHashCode()
        {
            unchecked
            {
                int hash = 19;

                hash = hash * 87 + Index.GetHashCode();
                hash = hash * 87 + Profile.GetHashCode();
                // Throws if IxtelinID or Profile was set to null after construction.
                hash = hash * 87 + IxtelinID.GetHashCode();

                return hash;
            }
        }

        public override bool Equals(object obj)
        {
            OnBoardMemSlot other = obj as OnBoardMemSlot;
            if (other == null)
            {
                return false;
            }

            return Equals(other);
        }

        public bool Equals(OnBoardMemSlot other)
        {
            if (other == null)
            {
                return false;
            }

            // Profile is checked first, so a null Profile on this slot throws here instead of
            // returning false.
            if (!Profile.Equals(other.Profile))
            {
                return false;
            }

            if (!Index.Equals(other.Index))
            {
                return false;
            }

            if (!IxtelinID.Equals(other.IxtelinID))
            {
                return false;
            }

            return true;
        }

        public override string ToString()
        {
            return "Index: " + Index + Environment.NewLine +
                "IxtelinID: " + IxtelinID + Environment.NewLine +
                Profile;
        }

        #endregion
    }
}
