/*
 * Describes one entertainment group as a data contract: a name, an ID and an ordered list of
 * LightBulb objects. Equals and GetHashCode fold each bulb's own equality and hash into the
 * group's, so the bulb order matters. Bridge uses these methods when it compares and hashes its
 * group list.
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
    public class EntertainmentGroup : IEquatable<EntertainmentGroup>, ICloneable
    {
        [DataMember(Order = 1)]
        [DefaultValue(typeof(string), "")]
        public string Name { get; set; }

        [DataMember(Order = 2)]
        [DefaultValue(typeof(string), "")]
        public string ID { get; set; }

        [DataMember(Order = 3, IsRequired = true)]
        public List<LightBulb> LightBulbs { get; set; }

        /// <summary>
        /// Starting the list empty keeps GetHashCode, Equals and ToString from meeting a null list.
        /// </summary>
        public EntertainmentGroup()
        {
            this.Name = string.Empty;
            this.ID = string.Empty;
            this.LightBulbs = new List<LightBulb>();
        }

        #region Copy/Compare logic

        object ICloneable.Clone()
        {
            return this.Clone();
        }

        public EntertainmentGroup Clone()
        {
            return this.Copy();
        }

        /// <summary>
        /// Assigns the same LightBulb list, so both groups share one list. Throws
        /// NullReferenceException when other is null.
        /// </summary>
        public EntertainmentGroup(EntertainmentGroup other)
        {
            this.Name = other.Name;
            this.ID = other.ID;
            this.LightBulbs = other.LightBulbs;
        }

        public override int GetHashCode()
        {
            // Overflow is fine, just wrap
            unchecked
            {
                // Starts at 19 and folds in each value as hash * 87 + valueHash. A null bulb adds
                // 0 but still multiplies by 87, so lists [a] and [a, null] hash differently.
                int hash = 19;

                hash = hash * 87 + Name.GetHashCode();
                hash = hash * 87 + ID.GetHashCode();
                // Hashes the bulbs in order, matching the ordered comparison in Equals.
                foreach (LightBulb bulb in LightBulbs)
                    hash = hash * 87 + (bulb == null ? 0 : bulb.GetHashCode());

                return hash;
            }
        }

        public override bool Equals(object obj)
        {
            EntertainmentGroup other = obj as EntertainmentGroup;
            if (other == null)
                return false;

            return Equals(other);
        }

        public bool Equals(EntertainmentGroup other)
        {
            if (other == null)
                return false;

            // Names and IDs are compared ordinally. SequenceEqual checks bulbs pairwise with
            // LightBulb.Equals and returns false when the counts differ.
            return this.Name.Equals(other.Name) && this.ID.Equals(other.ID) && this.LightBulbs.SequenceEqual(other.LightBulbs);
        }

        public override string ToString()
        {
            // Each bulb's ToString spans several lines, so the Bulbs section runs over many lines.
            string bulbs = String.Join<LightBulb>(Environment.NewLine, LightBulbs.ToArray());
            return "Name: " + Name + Environment.NewLine +
                "ID: " + ID + Environment.NewLine +
                "Bulbs: " + bulbs;
        }

        #endregion
    }
}
