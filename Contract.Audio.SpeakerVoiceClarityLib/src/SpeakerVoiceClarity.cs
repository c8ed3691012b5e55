/*
 * Represents the speaker voice clarity setting as a serializable feature record. An embedded
 * Feature carries a fixed name and id, State, Presence and Volume carry the values, and Profile
 * supplies the Device. Equals and GetHashCode combine the same five members, so equal instances
 * hash alike. Profile is skipped by XML serialization but kept by data contract serialization.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.ComponentModel;

using Contract.Common;

namespace Contract.Audio.SpeakerVoiceClarityLib
{
    [Serializable]
    [DataContract]
    public class SpeakerVoiceClarity : IFeature, IEquatable<SpeakerVoiceClarity>, ICloneable
    {
        private readonly Feature _feature;

        public static readonly String _name = "SpeakerVoiceClarity";
        public static readonly Guid _id = Guid.Parse("CBF4640F-AAB6-438F-B6B5-1005206166B7");

        
        // Input is a Profile that holds the Device
        [DataMember(Order = 1)]
        [XmlIgnore]
        public Profile Profile { get; set; }
        [DataMember(Order = 2), DefaultValue(0)]
        public UInt32 State { get; set; }
        [DataMember(Order = 3), DefaultValue(0)]
        public Int32 Presence { get; set; }
        [DataMember(Order = 4), DefaultValue(0)]
        public Int32 Volume { get; set; }


        public SpeakerVoiceClarity()
        {
            _feature = new Feature();
            // Stamps the fixed name and id onto the newly created Feature, which is reached
            // through the getter returning _feature.
            Feature.Name = _name;
            Feature.Id = _id;

            Profile = new Profile();
            State = 0;
            Presence = 0;
            Volume = 0;
        }

        public SpeakerVoiceClarity(SpeakerVoiceClarity other)
        {
            _feature = other.Feature;
            // Profile must be a class, since Device assigns through it, so the copy shares this
            // Profile and a Device set on one instance is seen by the other.
            Profile = other.Profile;
            State = other.State;
            Presence = other.Presence;
            Volume = other.Volume;
        }

        object ICloneable.Clone() { return Clone(); }
        public SpeakerVoiceClarity Clone() { return this.Copy(); }

        [XmlIgnore]
        public Device Device
        {
            // Throws NullReferenceException if Profile has been set to null.
            get { return Profile.Device; }
            set { Profile.Device = value; }
        }

        public Feature Feature
        {
            get { return _feature; }
        }

        public override int GetHashCode()
        {
            // Unchecked lets overflow wrap instead of throwing; the seed starts as 19 * 87 = 1653
            // before each member hash is added and multiplied again.
            return unchecked(((((19 * 87 +
                Feature.GetHashCode()) * 87 +
                Profile.GetHashCode()) * 87 +
                State.GetHashCode()) * 87 +
                Presence.GetHashCode()) * 87 +
                Volume.GetHashCode());
        }

        public override bool Equals(object obj)
        {
            SpeakerVoiceClarity other = obj as SpeakerVoiceClarity;
            // The as cast yields null for both null and other types, so either returns false.
            if (other == null) return false;

            return Equals(other);
        }

        public bool Equals(SpeakerVoiceClarity other)
        {
            return
                other != null &&
                Feature.Equals(other.Feature) &&
                Profile.Equals(other.Profile) &&
                State.Equals(other.State) &&
                Presence.Equals(other.Presence) &&
                Volume.Equals(other.Volume);
        }

        public override String ToString()
        {
            return 
                Feature + Environment.NewLine + 
                Profile + Environment.NewLine +
                "State: " + State + Environment.NewLine +
                "Presence: " + Presence + Environment.NewLine +
                "Volume: " + Volume;
        }
    }
}
