/*
 * Carries a device's list of speaker channel levels under a fixed feature name and id. The feature
 * record and the device live in a GenericFeature that Feature and Device read through. Equality
 * and hashing walk the channel list in order, so two lists with the same channels in a different
 * order are unequal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Contract.Common;

namespace Contract.Audio.SpeakerChannelsLib
{
    /// <summary>
    /// The speaker channels of one device. A put may carry only the channels it changes (the
    /// controller wraps a single channel in one of these).
    /// </summary>
    [Serializable]
    [DataContract]
    public class SpeakerChannels : IFeature, IEquatable<SpeakerChannels>
    {
        public static readonly string _name = "SpeakerChannels";
        public static readonly Guid _id = Guid.Parse("D0DC8FDD-3A2D-4844-88D3-894E3CBC8FE4");

        /// <summary>
        /// XmlIgnore hides this only from XmlSerializer; the data contract still sends it as member
        /// 1.
        /// </summary>
        [DataMember(Order = 1)]
        [XmlIgnore]
        public GenericFeature GenericFeature { get; set; }

        /// <summary>
        /// IsRequired makes data contract deserialization fail when the list member is absent; the
        /// constructor starts the list empty.
        /// </summary>
        [DataMember(Order = 2, IsRequired = true)]
        public List<SpeakerChannel> SpeakerChannelList { get; set; }

        public SpeakerChannels()
        {
            GenericFeature = new GenericFeature();
            GenericFeature.Feature.Name = _name;
            GenericFeature.Feature.Id = _id;
            SpeakerChannelList = new List<SpeakerChannel>();
        }

        public Device Device
        {
            get { return GenericFeature.Device; }
            set { GenericFeature.Device = value; }
        }

        public Feature Feature
        {
            get { return GenericFeature.Feature; }
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int hash = 19;
                hash = (hash * 87) + GenericFeature.GetHashCode();
                // Each channel multiplies the running hash by 87 before adding its own hash, and a
                // null channel adds 0. For an empty list the result is 1653 plus the
                // GenericFeature hash.
                foreach (var channel in SpeakerChannelList)
                    hash = (hash * 87) + (channel == null ? 0 : channel.GetHashCode());
                return hash;
            }
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as SpeakerChannels);
        }

        public bool Equals(SpeakerChannels other)
        {
            // SequenceEqual compares element by element using SpeakerChannel equality (ID and
            // Value), so both lists need the same length and the same order.
            return other != null &&
                GenericFeature.Equals(other.GenericFeature) &&
                SpeakerChannelList.SequenceEqual(other.SpeakerChannelList);
        }

        public override string ToString()
        {
            // A null channel becomes an empty entry in the joined text.
            return GenericFeature + Environment.NewLine +
                "SpeakerChannelList: " + string.Join(", ", SpeakerChannelList.Select(c => c?.ToString()));
        }
    }
}
