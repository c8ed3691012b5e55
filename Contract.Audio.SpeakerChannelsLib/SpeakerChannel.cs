using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Contract.Audio.SpeakerChannelsLib
{
    /// <summary>
    /// One speaker channel of a device and its level, e.g. ID "SubWoofer" with Value 0..100.
    /// The ID is the same one the device reports in its channel volume events.
    /// </summary>
    [Serializable]
    [DataContract]
    public class SpeakerChannel : IEquatable<SpeakerChannel>
    {
        [DataMember(Order = 1)]
        [DefaultValue("")]
        public string ID { get; set; }

        [DataMember(Order = 2)]
        [DefaultValue(0)]
        public uint Value { get; set; }

        public SpeakerChannel()
        {
            ID = string.Empty;
            Value = 0;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                return (19 * 87 + (ID ?? string.Empty).GetHashCode()) * 87 + Value.GetHashCode();
            }
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as SpeakerChannel);
        }

        public bool Equals(SpeakerChannel other)
        {
            return other != null && ID == other.ID && Value == other.Value;
        }

        public override string ToString()
        {
            return "ID: " + ID + " Value: " + Value;
        }
    }
}
