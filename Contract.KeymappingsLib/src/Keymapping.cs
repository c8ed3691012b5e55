/*
 * Holds one named keymapping: a Guid id, a DPAD mode, a slot number and a list of Mapping entries,
 * marked for data-contract and XML serialization with a fixed member order. Equality and hashing
 * use only Name, Id, DPADMode and Slot, so two keymappings that differ only in their mapping lists
 * compare equal and hash alike. Clone goes through the Copy extension, while the copy constructor
 * shares the other instance's list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Linq;

using Contract.MappingsLib;

namespace Contract.KeymappingsLib
{

    [Serializable()]
    [DataContract]
    public class Keymapping : IEquatable<Keymapping>, ICloneable
    {
        /// <summary>
        /// Each starting value matches the DefaultValue attribute on its property: empty name,
        /// Invalid mode and slot 0, plus an empty Guid and an empty list.
        /// </summary>
        public Keymapping()
        {
            // Initialize properties
            Name = String.Empty;
            Id = Guid.Empty;
            MappingList = new List<Mapping>();
            DPADMode = DPADMode.Invalid;
            Slot = default(Int32);
        }

        /// <summary>
        /// The explicit interface version returns the typed Clone result as Object.
        /// </summary>
        Object ICloneable.Clone()
        {
            // Call Default Clone
            return Clone();
        }

        public Keymapping Clone()
        {
            // Copy via Serialization
            return this.Copy();
        }

        /// <summary>
        /// Shallow copy: MappingList is the same list object as in other, so adding or removing
        /// mappings through either instance changes both; other must not be null.
        /// </summary>
        public Keymapping(Keymapping other)
        {
            Name = other.Name;
            Id = other.Id;
            MappingList = other.MappingList;
            DPADMode = other.DPADMode;
            Slot = other.Slot;
        }

        [DataMember(Order = 1), DefaultValue("")]
        public String Name { get; set; }

        [DataMember(Order = 2)]
        public Guid Id { get; set; }
        /// <summary>
        /// Follows the XmlSerializer ShouldSerialize naming pattern for Id, so an empty Guid is
        /// left out of the XML output.
        /// </summary>
        public bool ShouldSerializeId()
        {
            return !Id.Equals(Guid.Empty);
        }

        /// <summary>
        /// IsRequired makes data-contract deserialization fail when this element is absent.
        /// </summary>
        [DataMember(Order = 3, IsRequired = true)]
        public List<Mapping> MappingList { get; set; }

        [DataMember(Order = 4), DefaultValue(DPADMode.Invalid)]
        public DPADMode DPADMode { get; set; }

        [DataMember(Order = 5), DefaultValue(0)]
        public Int32 Slot { get; set; }

        public override int GetHashCode()
        {
            unchecked
            {
                // Mixes the fields by multiplying by 87 and adding, with unchecked letting it wrap
                // on overflow; the first step gives 19 * 87 = 1653 plus the Name hash. Name must
                // be non-null here and in Equals.
                Int32 hash = 19;

                hash = hash * 87 + Name.GetHashCode();
                hash = hash * 87 + Id.GetHashCode();
                hash = hash * 87 + DPADMode.GetHashCode();
                hash = hash * 87 + Slot.GetHashCode();

                return hash;
            }
        }

        public override bool Equals(Object obj)
        {
            // Can't Compare different types
            Keymapping other = obj as Keymapping;
            if (other == null)
                return false;

            return Equals(other);
        }
        #region IEquatable Members
        /// <summary>
        /// Will compare the important part of a Keymapping
        /// </summary>
        /// <param name="other">the other Keymapping to compare to</param>
        /// <returns>whether the contents of the two are equal</returns>
        public bool Equals(Keymapping other)
        {
            // String.Equals compares names ordinally and case-sensitively.
            return other != null &&
                   Name.Equals(other.Name) &&
                   Id.Equals(other.Id) &&
                   DPADMode.Equals(other.DPADMode) &&
                   Slot.Equals(other.Slot);
        }
        #endregion

        public override String ToString()
        {
            // Each mapping is rendered with its own ToString, one per line; an empty list leaves
            // nothing after the header.
            var mapping_list = String.Join(Environment.NewLine, this.MappingList);

            return "Name: " + this.Name + Environment.NewLine +
                   "Id: " + this.Id + Environment.NewLine +
                   "Mode: " + this.DPADMode + Environment.NewLine +
                   "Slot: " + this.Slot + Environment.NewLine +
                   "Mapping List: " + Environment.NewLine + mapping_list;
        }
    }
}
