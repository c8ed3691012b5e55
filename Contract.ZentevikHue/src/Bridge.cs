/*
 * Holds one bridge's state as a data contract: its identity, address, active entertainment group
 * ID and lighting flag, plus a list of EntertainmentGroup objects that each hold LightBulb
 * objects. Equality and hashing cascade down that tree, so two bridges are equal only when every
 * nested field matches, with groups in the same order. The copy constructor shares the group list
 * with its source, while Clone returns whatever Copy produces.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;

namespace Contract.ZentevikHue
{
    [Serializable]
    [DataContract]
    public class Bridge : IEquatable<Bridge>, ICloneable
    {
        [DataMember(Order = 1)]
        [DefaultValue(typeof(string), "")]
        public string Name { get; set; }

        [DataMember(Order = 2)]
        [DefaultValue(typeof(string), "")]
        public string ID { get; set; }

        [DataMember(Order = 3)]
        [DefaultValue(typeof(string), "")]
        public string IPAddress { get; set; }

        [DataMember(Order = 4)]
        [DefaultValue(typeof(string), "")]
        public string ActiveEntertainmentGroupID { get; set; }

        /// <summary>
        /// IsRequired makes data contract deserialization fail when this member is absent from the
        /// input.
        /// </summary>
        [DataMember(Order = 5, IsRequired = true)]
        public List<EntertainmentGroup> EntertainmentGroups { get; set; }
        
        [DataMember(Order = 6)]
        [DefaultValue(false)]
        public Boolean IsBridgeLightingEnabled { get; set; }

        /// <summary>
        /// Sets every string to empty and the list to a new empty list, because GetHashCode, Equals
        /// and ToString call members on these values and would throw on null.
        /// </summary>
        public Bridge() 
        {
            this.Name = string.Empty;
            this.ID = string.Empty;
            this.IPAddress = string.Empty;
            this.ActiveEntertainmentGroupID = string.Empty;
            this.EntertainmentGroups = new List<EntertainmentGroup>();
            this.IsBridgeLightingEnabled = false;
        }

        #region Copy/Compare logic

        object ICloneable.Clone()
        {
            return this.Clone();
        }

        public Bridge Clone()
        {
            return this.Copy();
        }

        /// <summary>
        /// The group list reference is assigned, not duplicated, so adding or removing groups
        /// through either object shows in both. Throws NullReferenceException when other is null.
        /// </summary>
        public Bridge(Bridge other)
        {
            this.Name = other.Name;
            this.ID = other.ID;
            this.IPAddress = other.IPAddress;
            this.ActiveEntertainmentGroupID = other.ActiveEntertainmentGroupID;
            this.EntertainmentGroups = other.EntertainmentGroups;
            this.IsBridgeLightingEnabled = other.IsBridgeLightingEnabled;
        }

        public override int GetHashCode()
        {
            // Overflow is fine, just wrap
            unchecked
            {
                // Each field is folded in as hash * 87 + fieldHash, wrapping on overflow; after
                // the first step the value is 1653 + Name's hash. Every field that Equals compares
                // is folded in, so equal bridges get equal hashes.
                int hash = 19;

                hash = hash * 87 + Name.GetHashCode();
                hash = hash * 87 + ID.GetHashCode();
                hash = hash * 87 + IPAddress.GetHashCode();
                hash = hash * 87 + ActiveEntertainmentGroupID.GetHashCode();
                // This hashes the list contents in order, as Equals compares contents
                // with SequenceEqual.
                foreach (EntertainmentGroup group in EntertainmentGroups)
                    hash = hash * 87 + (group == null ? 0 : group.GetHashCode());
                hash = hash * 87 + IsBridgeLightingEnabled.GetHashCode();

                return hash;
            }
        }

        public override bool Equals(object obj)
        {
            Bridge other = obj as Bridge;
            if (other == null)
                return false;

            return Equals(other);
        }

        /// <summary>
        /// String fields are compared ordinally and case-sensitively. SequenceEqual checks groups
        /// pairwise with EntertainmentGroup.Equals, so both lists need the same length and order.
        /// </summary>
        public bool Equals(Bridge other)
        {
            if (other == null)
                return false;

            return this.Name.Equals(other.Name)
                && this.ID.Equals(other.ID)
                && this.IPAddress.Equals(other.IPAddress)
                && this.ActiveEntertainmentGroupID.Equals(other.ActiveEntertainmentGroupID)
                && this.EntertainmentGroups.SequenceEqual(other.EntertainmentGroups)
                && this.IsBridgeLightingEnabled.Equals(other.IsBridgeLightingEnabled);
        }

        public override string ToString() 
        {
            // Joins each group's multi-line text with line breaks; String.Join writes a null entry
            // as an empty string.
            string groups = String.Join<EntertainmentGroup>(Environment.NewLine, EntertainmentGroups.ToArray());
            return "Name: " + Name + Environment.NewLine +
                "ID: " + ID + Environment.NewLine +
                "IPAddress: " + IPAddress + Environment.NewLine +
                "ActiveEntertainmentGroupID: " + ActiveEntertainmentGroupID + Environment.NewLine +
                "Groups: " + groups + Environment.NewLine +
                "IsBridgeLightingEnabled: " + IsBridgeLightingEnabled.ToString();
        }
        #endregion
    }
}
