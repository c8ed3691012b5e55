/*
 * Describes a box of LED strips as a feature. LedBox pairs a GenericFeature, whose Feature carries
 * the box's fixed name and id, with an ordered list of LedStrip entries, and each strip holds a
 * port, an LED count and a connected flag. Both classes are data contracts whose members serialize
 * in their declared Order. Equality and hashing pass from box to strips: LedBox compares its
 * GenericFeature and then its strips in sequence through LedStrip.Equals, and its hash folds in
 * each strip's hash the same way.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Contract.Common;

namespace Contract.LedBoxLib
{
    [Serializable]
    [DataContract]
    public class LedBox : IFeature, IEquatable<LedBox>, ICloneable
    {

        public static readonly string _name = "LedBox";
        public static readonly Guid _id = Guid.Parse("173E0C1B-E730-4579-B2AA-E82A493610CA");
        
        [DataMember(Order = 1)]
        [XmlIgnore]
        public GenericFeature GenericFeature { get; set; }

        [DataMember(Order = 2, IsRequired = true)]
        public List<LedStrip> LedStrips { get; set; }

        public LedBox()
        {
            // The name and id are written into the Feature held by the new GenericFeature, so
            // every box built this way reports the same name and id.
            GenericFeature = new GenericFeature();
            GenericFeature.Feature.Name = _name;
            GenericFeature.Feature.Id = _id;
            LedStrips = new List<LedStrip>();
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        public LedBox Clone()
        {
            return this.Copy();
        }

        /// <summary>
        /// Copies references, not contents: the new box shares the other box's GenericFeature and
        /// strip list, so a strip added to one shows in both. A null other throws
        /// NullReferenceException.
        /// </summary>
        public LedBox(LedBox other)
        {
            GenericFeature = other.GenericFeature;
            LedStrips = other.LedStrips;
        }

        #region IFeature members

        /// <summary>
        /// Device and Feature both forward to GenericFeature, so they throw if GenericFeature has
        /// been set to null.
        /// </summary>
        public Common.Device Device 
        {
            get { return GenericFeature.Device; }
            set { GenericFeature.Device = value; }
        }

        public Common.Feature Feature
        {
            get { return GenericFeature.Feature; }
        }

        /// <summary>
        /// The list hash combines each strip's hash in order, so boxes that are equal by Equals
        /// (same strips in order) hash the same.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                int hash = 19;
                hash = (hash * 87) + GenericFeature.GetHashCode();
                foreach (var strip in LedStrips)
                {
                    hash = (hash * 87) + (strip == null ? 0 : strip.GetHashCode());
                }
                return hash;
            }
        }

        public override bool Equals(object obj)
        {
            var other = obj as LedBox;
            if (other == null)
            {
                return false;
            }
            return Equals(other);
        }

        public bool Equals(LedBox other)
        {
            // SequenceEqual compares the strips pairwise with LedStrip.Equals and gives false when
            // the lengths differ, so the same strips in another order are not equal.
            return other != null && GenericFeature.Equals(other.GenericFeature) && LedStrips.SequenceEqual(other.LedStrips);
        }

        public override string ToString()
        {
            // String.Join calls each strip's ToString and places each strip's multi-line text on
            // its own lines; a null strip becomes an empty entry.
            string ledStrips = String.Join(Environment.NewLine, (LedStrips));
            return GenericFeature + Environment.NewLine + "LedStrips: " + Environment.NewLine + ledStrips;
        }

        #endregion
    }

    [Serializable]
    [DataContract]
    public class LedStrip : IEquatable<LedStrip>, ICloneable
    {
        [DataMember(Order = 1)]
        [DefaultValue(0)]
        public uint StripPort { get; set; }

        [DataMember(Order = 2)]
        [DefaultValue(0)]
        public int StripLEDCount { get; set; }

        [DataMember(Order = 3)]
        [DefaultValue(false)]
        public bool IsConnected { get; set; }

        /// <summary>
        /// The DefaultValue attributes above are metadata only, and these assignments are what give
        /// a new strip port 0, no LEDs and not connected.
        /// </summary>
        public LedStrip()
        {
            StripPort = 0;
            StripLEDCount = 0;
            IsConnected = false;
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        public LedStrip Clone()
        {
            return this.Copy();
        }

        public LedStrip(LedStrip other)
        {
            StripPort = other.StripPort;
            StripLEDCount = other.StripLEDCount;
            IsConnected = other.IsConnected;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Example: port 1, 2 LEDs, connected (bool hash 1) gives 19*87+1 = 1654, then
                // 1654*87+2 = 143900, then 143900*87+1 = 12519301; larger values wrap silently
                // inside unchecked.
                int hash = 19;
                hash = (hash * 87) + StripPort.GetHashCode();
                hash = (hash * 87) + StripLEDCount.GetHashCode();
                hash = (hash * 87) + IsConnected.GetHashCode();
                return hash;
            }
        }

        public override bool Equals(object obj)
        {
            var other = obj as LedStrip;
            if (other == null)
            {
                return false;
            }
            return Equals(other);
        }

        /// <summary>
        /// Returns true only when port, LED count and connection flag all match; a null other gives
        /// false.
        /// </summary>
        public bool Equals(LedStrip other)
        {
            if (other != null)
            {
                if (StripPort.Equals(other.StripPort))
                {
                    if (StripLEDCount.Equals(other.StripLEDCount))
                    {
                        return IsConnected.Equals(other.IsConnected);
                    }
                }
            }
            return false;
        }

        public override string ToString()
        {
            return "StripPort: " + StripPort + Environment.NewLine +
                   "StripLEDCount: " + StripLEDCount + Environment.NewLine +
                    "IsConnected: " + IsConnected;
        }
    }
}
