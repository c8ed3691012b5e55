/*
 * A data-contract feature record that holds a Profile, a State and a Value, and carries a fixed
 * name and Guid that the default constructor writes into its Feature. The copy constructor assigns
 * the other instance's Feature and Profile directly instead of building new ones. Equals and
 * GetHashCode both use Feature, Profile, State and Value, so instances that compare equal also
 * hash equally.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Contract.Common;

namespace Contract.Audio.SpeakerBassBoostLib
{
    [Serializable, DataContract]
    public class SpeakerBassBoost : IFeature, IEquatable<SpeakerBassBoost>, ICloneable
    {
        #region Properties

        [DataMember(Order = 1), XmlIgnore]
        public Profile Profile { get; set; }

        #region State (2 of 3)

        [DataMember(Order = 2), System.ComponentModel.DefaultValue(0)]
        public uint State { get; set; }

        #endregion

        #region Value (3 of 3)

        [DataMember(Order = 3), System.ComponentModel.DefaultValue(0)]
        public uint Value { get; set; }

        #endregion

        #endregion

        #region IFeature Members

        [XmlIgnore]
        public Device Device
        {
            // Device has no storage of its own and reads and writes through Profile, so it throws
            // NullReferenceException if Profile has been set to null.
            get { return Profile.Device; }
            set { Profile.Device = value; }
        }

        public static readonly string _name = "SpeakerBassBoost";
        public static readonly Guid _id = Guid.Parse("40F185EA-8DA3-44BC-827E-07B89BA4334B");
        private readonly Feature _feature;
        public Feature Feature { get { return _feature; } }

        #endregion

        #region Constructor

        public SpeakerBassBoost()
        {
            // _feature is readonly, so only a constructor can assign it; afterwards the Feature
            // getter is the only way to reach it.
            _feature = new Feature();

            Feature.Name = _name;
            Feature.Id = _id;

            Profile = new Profile();

            #region Properties

            #region State (2 of 3)

            State = 0;

            #endregion

            #region Value (3 of 3)

            Value = 0;

            #endregion

            #endregion
        }

        public SpeakerBassBoost(SpeakerBassBoost other)
        {
            // A null argument throws NullReferenceException here.
            _feature = other.Feature;

            Profile = other.Profile;

            #region Properties

            State = other.State;

            Value = other.Value;

            #endregion
        }

        #endregion

        #region Copy

        object ICloneable.Clone()
        {
            // The explicit interface version returns the typed Clone's result as object, so
            // callers holding the class see the typed Clone.
            return Clone();
        }

        public SpeakerBassBoost Clone()
        {
            return this.Copy();
        }

        #endregion

        public override int GetHashCode()
        {
            unchecked
            {
                // unchecked lets the multiply-and-add wrap on overflow instead of throwing. The
                // hash starts at 19, and each field in turn is folded in as hash * 87 + field
                // hash.
                var hash = 19;

                hash = hash * 87 + Feature.GetHashCode();

                hash = hash * 87 + Profile.GetHashCode();

                hash = hash * 87 + State.GetHashCode();
                hash = hash * 87 + Value.GetHashCode();

                return hash;
            }
        }

        public override bool Equals(object obj)
        {
            // For null or any other type, as yields null, so the result is false.
            var other = (obj as SpeakerBassBoost);

            return other != null && Equals(other);
        }

        #region IEquatable<SpeakerBassBoost> Members

        public bool Equals(SpeakerBassBoost other)
        {
            if (other == null)
            {
                return false;
            }

            // The fields are checked in the same order the hash uses, and the first mismatch
            // returns false.
            if (!Feature.Equals(other.Feature))
            {
                return false;
            }

            if (!Profile.Equals(other.Profile))
            {
                return false;
            }

            if (!State.Equals(other.State))
            {
                return false;
            }

            if (!Value.Equals(other.Value))
            {
                return false;
            }

            return true;
        }

        #endregion

        public override string ToString()
        {
            // Feature and Profile appear as their own ToString text, each followed by a new line.
            return Feature + Environment.NewLine + Profile + Environment.NewLine +
                "State: " + State + Environment.NewLine +
                "Value: " + Value;
        }
    }
}
