/*
 * Describes a single light bulb as a data contract: name, ID, model and on/off state. Its Equals
 * and GetHashCode compare and hash all four fields, and EntertainmentGroup relies on them when it
 * compares its bulb lists.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Contract.ZentevikHue
{
    [Serializable]
    [DataContract]
    public class LightBulb : IEquatable<LightBulb>, ICloneable
    {
        [DataMember(Order = 1)]
        [DefaultValue(typeof(string), "")]
        public string Name { get; set; }

        [DataMember(Order = 2)]
        [DefaultValue(typeof(string), "")]
        public string ID { get; set; }

        [DataMember(Order = 3)]
        [DefaultValue(typeof(string), "")]
        public string Model { get; set; }

        [DataMember(Order = 4)]
        [DefaultValue(false)]
        public Boolean IsON { get; set; }

        /// <summary>
        /// Empty strings here keep GetHashCode and Equals from throwing on null names, IDs or
        /// models.
        /// </summary>
        public LightBulb()
        {
            this.Name = string.Empty;
            this.ID = string.Empty;
            this.Model = string.Empty;
            this.IsON = false;
        }

        #region Copy/Compare logic

        object ICloneable.Clone()
        {
            return this.Clone();
        }

        public LightBulb Clone()
        {
            return this.Copy();
        }

        /// <summary>
        /// Every field is either an immutable string or a bool, so the new bulb shares no mutable
        /// state with other. Throws NullReferenceException when other is null.
        /// </summary>
        public LightBulb(LightBulb other)
        {
            this.Name = other.Name;
            this.ID = other.ID;
            this.Model = other.Model;
            this.IsON = other.IsON;
        }

        public override int GetHashCode()
        {
            // Overflow is fine, just wrap
            unchecked
            {
                // Produces ((19 * 87 + h(Name)) * 87 + h(ID)) * 87 + h(Model), then * 87 plus 1
                // for on or 0 for off. Two bulbs that differ only in IsON therefore have hashes
                // exactly 1 apart.
                int hash = 19;

                hash = hash * 87 + Name.GetHashCode();
                hash = hash * 87 + ID.GetHashCode();
                hash = hash * 87 + Model.GetHashCode();
                hash = hash * 87 + IsON.GetHashCode();

                return hash;
            }
        }

        public override bool Equals(object obj)
        {
            LightBulb other = obj as LightBulb;
            if (other == null)
                return false;

            return Equals(other);
        }

        public bool Equals(LightBulb other)
        {
            if (other == null)
                return false;

            // The string fields are compared ordinally and case-sensitively, so "Lamp" and "lamp"
            // count as different.
            return this.Name.Equals(other.Name)
                && this.ID.Equals(other.ID)
                && this.Model.Equals(other.Model)
                && this.IsON.Equals(other.IsON);
        }

        public override string ToString()
        {
            // The State line prints IsON as True or False.
            return "Name: " + Name + Environment.NewLine +
                "ID: " + ID + Environment.NewLine +
                "Model: " + Model + Environment.NewLine +
                "State: " + IsON.ToString();
        }
        #endregion
    }
}
