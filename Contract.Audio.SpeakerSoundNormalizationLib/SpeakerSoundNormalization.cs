/*
 * Holds the on/off sound normalization value of a device's speaker for one profile, under a fixed
 * feature name and id set in the constructor. Device reads and writes through Profile. Equality
 * and hashing combine the feature record, the profile and State, in that order.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Contract.Common;

namespace Contract.Audio.SpeakerSoundNormalizationLib
{
    /// <summary>
    /// Sound normalization of a device's speaker, per profile: State 0 is off, 1 is on. Same
    /// shape as the other speaker switches (SpeakerBassBoost, SpeakerVoiceClarity).
    /// </summary>
    [Serializable]
    [DataContract]
    public class SpeakerSoundNormalization : IFeature, IEquatable<SpeakerSoundNormalization>
    {
        public static readonly string _name = "SpeakerSoundNormalization";
        public static readonly Guid _id = Guid.Parse("22151439-1109-4016-AB83-A6350857A3ED");

        private readonly Feature _feature;

        [DataMember(Order = 1)]
        [XmlIgnore]
        public Profile Profile { get; set; }

        /// <summary>
        /// With DefaultValue(0), XmlSerializer omits State when it is 0; the data contract
        /// serializer writes it either way.
        /// </summary>
        [DataMember(Order = 2)]
        [DefaultValue(0)]
        public uint State { get; set; }

        public SpeakerSoundNormalization()
        {
            _feature = new Feature();
            Feature.Name = _name;
            Feature.Id = _id;
            // Profile starts as a new object so that Device can be read and set right away.
            Profile = new Profile();
            State = 0;
        }

        [XmlIgnore]
        public Device Device
        {
            get { return Profile.Device; }
            set { Profile.Device = value; }
        }

        public Feature Feature
        {
            get { return _feature; }
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Starts at 19, then for each part multiplies by 87 and adds that part's hash,
                // wrapping on overflow.
                int hash = 19;
                hash = (hash * 87) + Feature.GetHashCode();
                hash = (hash * 87) + Profile.GetHashCode();
                hash = (hash * 87) + State.GetHashCode();
                return hash;
            }
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as SpeakerSoundNormalization);
        }

        public bool Equals(SpeakerSoundNormalization other)
        {
            // The static Equals(Profile, other.Profile) treats two null profiles as equal and a
            // null against a non-null as unequal, without calling a method on a null Profile.
            return other != null &&
                Feature.Equals(other.Feature) &&
                Equals(Profile, other.Profile) &&
                State.Equals(other.State);
        }

        public override string ToString()
        {
            return Feature + Environment.NewLine +
                Profile + Environment.NewLine +
                "State: " + State;
        }
    }
}
