using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

using Contract.Common;


namespace Contract.Audio.MixerLib
{
    #region Mixer

    /// <summary>
    /// Mixing capability of one device: the shared feature data plus an ordered list of per-program
    /// entries.
    /// </summary>
    [Serializable]
    [DataContract]
    public class Mixer : IFeature, IEquatable<Mixer>, ICloneable
    {
        #region Attributes

        public static readonly String _name = "Mixer";
        public static readonly Guid _id = Guid.Parse("F567FCC7-E8A0-406B-85F8-4113DB9B51F0");

        #endregion // Attributes

        #region Properties

        /// <summary>
        /// Left out of XML serialization, so an XmlSerializer round trip loses the device and
        /// feature data; only the data-contract form keeps it.
        /// </summary>
        [DataMember(Order = 1)]
        [XmlIgnore]
        public GenericFeature GenericFeature { get; set; }

        /// <summary>
        /// IsRequired makes data-contract deserialization fail when the list element is absent, so
        /// a stored mixer always states its list, even if empty.
        /// </summary>
        [DataMember(Order = 2, IsRequired = true)]
        public List<MixerItem> Mixers { get; set; }

        #endregion // Properties

        #region Construction

        /// <summary>
        /// Empty Constructor
        /// </summary>
        public Mixer()
        {
            // Creat the Generic Feature
            this.GenericFeature = new GenericFeature();

            // Assign the Properties
            this.GenericFeature.Feature.Name = Mixer._name;
            // Every new Mixer carries this fixed name and id, so the feature type can be
            // recognised after exchange regardless of device.
            this.GenericFeature.Feature.Id = Mixer._id;

            // Assign the Attributes
            this.Mixers = new List<MixerItem>();
        }

        /// <summary>
        /// Copy Constructor
        /// </summary>
        /// <param name="other"></param>
        public Mixer(Mixer other)
        {
            // Copy Properties
            this.GenericFeature = other.GenericFeature;

            // Copy the Attributes
            this.Mixers = new List<MixerItem>(other.Mixers);
        }

        #endregion // Construction

        #region ICloneable

        object ICloneable.Clone()
        {
            return this.Clone();
        }
        /// <summary>
        /// Typed clone so callers avoid casting from the ICloneable form.
        /// </summary>
        public Mixer Clone()
        {
            return this.Copy();
        }

        #endregion // ICloneable

        #region IFeature

        /// <summary>
        /// Property
        /// </summary>
        public Device Device
        {
            get { return this.GenericFeature.Device; }
            set { this.GenericFeature.Device = value; }
        }

        /// <summary>
        /// Property
        /// </summary>
        public Feature Feature
        {
            get { return this.GenericFeature.Feature; }
        }

        #endregion // IFeature

        #region Object Overrides

        /// <summary>
        /// API
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Hashes the items in order, so mixers that compare equal through SequenceEqual
            // also hash equally.
            int itemsHash = this.Mixers.Aggregate(19, (h, item) => unchecked((h * 87) + (item == null ? 0 : item.GetHashCode())));
            return unchecked((((19 * 87) + this.GenericFeature.GetHashCode()) * 87) + itemsHash);
        }

        /// <summary>
        /// API
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override Boolean Equals(Object obj)
        {
            // If the object is Nothing, this is false
            Mixer other = obj as Mixer;
            if (other == null)
            {
                return false;
            }

            // Return the Values
            return this.Equals(other);
        }

        /// <summary>
        /// Comparison of the equality of two mixer objects
        /// </summary>
        /// <param name="other">The mixer for comparison</param>
        /// <returns>Returns true if mixers are equal</returns>
        public Boolean Equals(Mixer other)
        {
            // Equality needs the same GenericFeature and the same items in the same order; a
            // reordered list counts as different.
            if (other == null) return false;

            // Check that the Generic Features are equal
            if (!this.GenericFeature.Equals(other.GenericFeature))
            {
                return false;
            }

            // Check that the Items are Equal
            if (!this.Mixers.SequenceEqual(other.Mixers))
            {
                return false;
            }

            // Return True
            return true;
        }

        public override string ToString()
        {
            // Each entry prints on several lines, so the entries follow one another with no
            // separator beyond the line break.
            String mixers = String.Join(Environment.NewLine, this.Mixers);

            // Return a new string
            return (this.GenericFeature + Environment.NewLine +
                    "Mixers: " + mixers);
        }

        #endregion // Object Overrides
    }

    #endregion // Mixer

    #region MixerItem

    /// <summary>
    /// One program's entry in the mixer; every field takes part in equality, hashing and printing.
    /// </summary>
    [Serializable]
    [DataContract]
    public class MixerItem : IEquatable<MixerItem>, ICloneable
    {
        #region Properties

        /// <summary>
        /// DefaultValue only informs serializers and designers; the actual empty-string starting
        /// value comes from the constructor.
        /// </summary>
        [DataMember(Order = 1), DefaultValue("")]
        public String ApplicationName { get; set; }

        [DataMember(Order = 2), DefaultValue("")]
        public String ApplicationPath { get; set; }

        [DataMember(Order = 3)]
        public Guid ID { get; set; }

        /// <summary>
        /// Unsigned, so a volume level can never be negative; no upper bound is enforced here.
        /// </summary>
        [DataMember(Order = 4), DefaultValue(0)]
        public UInt32 Volume { get; set; }

        [DataMember(Order = 5), DefaultValue(false)]
        public bool Mute { get; set; }

        #endregion

        #region Construction

        /// <summary>
        /// Empty Constructor
        /// </summary>
        public MixerItem()
        {
            this.ApplicationName = "";
            this.ApplicationPath = "";
            // Guid.Empty marks an entry whose program identifier has not been set yet.
            this.ID = Guid.Empty;
            this.Volume = 0;
            this.Mute = false;
        }

        /// <summary>
        /// Copy Constructor
        /// </summary>
        /// <param name="other"></param>
        public MixerItem(MixerItem other)
        {
            this.ApplicationName = other.ApplicationName;
            this.ApplicationPath = other.ApplicationPath;
            this.ID = other.ID;
            this.Volume = other.Volume;
            this.Mute = other.Mute;
        }

        #endregion // Construction

        #region ICloneable

        object ICloneable.Clone()
        {
            return this.Clone();
        }
        public MixerItem Clone()
        {
            return this.Copy();
        }

        #endregion // ICloneable

        #region Interface Overrides

        /// <summary>
        /// API
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Order-sensitive combination with 87 as the multiplier; arithmetic wraps silently on
            // overflow in an unchecked context, which is harmless for a hash. Throws if
            // ApplicationName or ApplicationPath has been set to null.
            return (((((((((19 * 87) + this.ApplicationName.GetHashCode()) * 87) +
                this.ApplicationPath.GetHashCode()) * 87 +
                this.ID.GetHashCode()) * 87) +
                this.Volume.GetHashCode()) * 87) +
                this.Mute.GetHashCode());
        }

        /// <summary>
        /// API
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override Boolean Equals(Object obj)
        {
            // If the object is Nothing, this is false
            MixerItem other = obj as MixerItem;
            if (other == null)
            {
                return false;
            }

            // Return the Values
            return this.Equals(other);
        }

        public bool Equals(MixerItem other)
        {
            // If it is null then it is false
            if (other == null) return false;

            // Ordinal, case-sensitive comparison; a null ApplicationName on this side throws
            // instead of returning false.
            if (!this.ApplicationName.Equals(other.ApplicationName)) return false;
            if (!this.ApplicationPath.Equals(other.ApplicationPath)) return false;
            if (!this.ID.Equals(other.ID)) return false;
            if (!this.Volume.Equals(other.Volume)) return false;
            if (!this.Mute.Equals(other.Mute)) return false;

            // Return the default
            return true;
        }

        public override string ToString()
        {
            return (
                "ApplicationName: " + this.ApplicationName + Environment.NewLine +
                "ApplicationPath: " + this.ApplicationPath + Environment.NewLine +
                "ID: " + this.ID + Environment.NewLine +
                "Volume: " + this.Volume + Environment.NewLine +
                "Mute: " + this.Mute
                );
        }

        #endregion
    }

    #endregion // MixerItem
}
