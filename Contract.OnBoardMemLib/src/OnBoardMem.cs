/*
 * Represents a device's on-board memory feature: a list of numbered slots, a profile limit and an
 * available-memory figure, wrapped around a GenericFeature that carries identity and device. The
 * parameterless constructor stamps that GenericFeature with the fixed _name and _id, and Device
 * and Feature forward straight to it. Equality compares the GenericFeature, the slots in order,
 * MaxProfiles and AvailableMemory.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Contract.OnBoardMemLib
{
    [Serializable]
    [DataContract]
    public class OnBoardMem : Contract.Common.IFeature, IEquatable<OnBoardMem>, ICloneable
    {
        #region Members

        /// <summary>
        /// Fixed name and id that the parameterless constructor writes into GenericFeature.Feature
        /// on every new instance.
        /// </summary>
        public static readonly string _name = "OnBoardMem";
        public static readonly Guid _id = new Guid("19E483D9-8A0F-4B48-BFB3-ED7B7E61787C");

        /// <summary>
        /// XmlIgnore keeps this out of XML output, but as a DataMember it is still written by
        /// DataContractSerializer.
        /// </summary>
        [DataMember(Order = 1)]
        [XmlIgnore]
        public Contract.Common.GenericFeature GenericFeature { get; set; }

        [DataMember(Order = 2, IsRequired = true)]
        public List<OnBoardMemSlot> OnBoardMemSlots { get; set; }

        [DataMember(Order = 3)]
        [DefaultValue(1)]
        public int MaxProfiles { get; set; }

        /// <summary>
        /// DefaultValue lets XmlSerializer omit the element when the value is exactly 100.0, the
        /// same value the constructor sets.
        /// </summary>
        [DataMember(Order = 4)]
        [DefaultValue(100.0)]
        public double AvailableMemory { get; set; }

        #endregion

        #region Constructors

        public OnBoardMem()
        {
            GenericFeature = new Contract.Common.GenericFeature();
            GenericFeature.Feature.Name = _name;
            GenericFeature.Feature.Id = _id;

            // The constructor sets 1, matching DefaultValue, so an omitted MaxProfiles reads back
            // as 1.
            MaxProfiles = 1;
            AvailableMemory = 100.0;

            OnBoardMemSlots = new List<OnBoardMemSlot>();
        }

        #endregion

        #region ICloneable implementation

        object ICloneable.Clone()
        {
            return Clone();
        }

        public OnBoardMem Clone()
        {
            return this.Copy();
        }

        /// <summary>
        /// The new instance shares other's slot list object, so adding or removing slots through
        /// either one is seen by both; other must not be null.
        /// </summary>
        public OnBoardMem(OnBoardMem other)
        {
            GenericFeature = other.GenericFeature;
            OnBoardMemSlots = other.OnBoardMemSlots;
            MaxProfiles = other.MaxProfiles;
            AvailableMemory = other.AvailableMemory;
        }

        #endregion

        #region IFeature  

        /// <summary>
        /// Neither a DataMember nor XML-serialized, so the device link is not written from this
        /// property; it only forwards to GenericFeature.Device.
        /// </summary>
        [XmlIgnore]
        public Contract.Common.Device Device
        {
            get
            {
                return GenericFeature.Device;
            }
            set
            {
                GenericFeature.Device = value;
            }
        }

        /// <summary>
        /// Read-only view of GenericFeature.Feature, whose Name and Id the parameterless
        /// constructor sets.
        /// </summary>
        public Contract.Common.Feature Feature
        {
            get
            {
                return GenericFeature.Feature;
            }
        }

        #endregion

        #region IEquatable implementation

        public override int GetHashCode()
        {
            unchecked
            {
                int hash = 19;

                hash = hash * 87 + GenericFeature.GetHashCode();
                // Hashes the slot count, which stays consistent with the element-wise comparison
                // in Equals.
                hash = hash * 87 + OnBoardMemSlots.Count;
                hash = hash * 87 + MaxProfiles.GetHashCode();
                hash = hash * 87 + AvailableMemory.GetHashCode();

                return hash;
            }
        }

        public override bool Equals(object obj)
        {
            OnBoardMem other = obj as OnBoardMem;
            if (other == null)
            {
                return false;
            }

            return Equals(other);
        }

        public bool Equals(OnBoardMem other)
        {
            if (other == null)
            {
                return false;
            }

            if (!GenericFeature.Equals(other.GenericFeature))
            {
                return false;
            }

            // Slots are compared element by element, in order.
            if (!OnBoardMemSlots.SequenceEqual(other.OnBoardMemSlots))
            {
                return false;
            }

            if (!MaxProfiles.Equals(other.MaxProfiles))
            {
                return false;
            }

            // Exact double comparison with no tolerance, so 99.999 against 100.0 makes the objects
            // unequal.
            if (AvailableMemory != other.AvailableMemory)
            {
                return false;
            }

            return true;
        }

        public override string ToString()
        {
            // Each slot renders through OnBoardMemSlot.ToString; the text ends with a newline, and
            // with no slots the last two lines are both empty.
            string slots = string.Join(Environment.NewLine, OnBoardMemSlots);
            return GenericFeature + Environment.NewLine +
                "MaxProfiles: " + MaxProfiles + Environment.NewLine +
                "AvailableMemory: " + AvailableMemory + Environment.NewLine +
                slots + Environment.NewLine;
        }

        #endregion
    }
}
