/*
 * Holds the settings of a gaming-mode feature as a serializable data contract: the profile it
 * belongs to, an on/off state, and three unsigned values for the Windows key, Alt+Tab and Alt+F4.
 * The feature descriptor is not a data member. So both the default constructor and the
 * deserializing hook rebuild it from the static name and id. Reads and writes of Device go through
 * Profile. Equality, hashing and text output all use the same six values.
 */
using System;
using System.Runtime.Serialization;

namespace Contract.GamingModeLib
{
    [Serializable]
    [DataContract]
    public class GamingMode : Common.IFeature, IEquatable<GamingMode>, ICloneable
    {
        #region Fields

        public static readonly string _name = "GamingMode";
        public static readonly Guid _id = Guid.Parse("A04163A1-1BC0-4155-BDB6-55385F77472A");
        Common.Feature _feature;

        #endregion Fields

        #region Properties

        /// <summary>
        /// XmlSerializer skips this property, but the data contract keeps it. Device forwards to
        /// this object, so a null Profile makes Device throw.
        /// </summary>
        [DataMember(Order = 1), System.Xml.Serialization.XmlIgnore]
        public Common.Profile Profile { get; set; }

        [DataMember(Order = 2), System.ComponentModel.DefaultValue(GamingModeState.Off)]
        public GamingModeState State { get; set; }

        [DataMember(Order = 3), System.ComponentModel.DefaultValue(0)]
        public uint DisableWindowsKeyState { get; set; }

        [DataMember(Order = 4), System.ComponentModel.DefaultValue(0)]
        public uint DisableAltTabState { get; set; }

        [DataMember(Order = 5), System.ComponentModel.DefaultValue(0)]
        public uint DisableAltF4State { get; set; }

        #endregion Properties

        #region Constructors

        public GamingMode()
        {
            _feature = new Common.Feature();
            Feature.Name = _name;
            Feature.Id = _id;

            Profile = new Common.Profile();
            State = GamingModeState.Off;
            DisableWindowsKeyState = 0;
            DisableAltTabState = 0;
            DisableAltF4State = 0;
        }

        /// <summary>
        /// Runs before the data members are filled in. Without it, Feature would stay null after
        /// deserialization, and Equals, GetHashCode and ToString would throw on it.
        /// </summary>
        [OnDeserializing]
        private void OnDeserializing(StreamingContext context)
        {
            _feature = new Common.Feature();
            Feature.Name = _name;
            Feature.Id = _id;
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        public GamingMode Clone()
        {
            return this.Copy();
        }

        /// <summary>
        /// Copies the references to other's Feature and Profile rather than making new objects, so
        /// both instances share them. Only the state and the three flags are independent values.
        /// </summary>
        public GamingMode(GamingMode other)
        {
            _feature = other.Feature;
            Profile = other.Profile;
            State = other.State;
            DisableWindowsKeyState = other.DisableWindowsKeyState;
            DisableAltTabState = other.DisableAltTabState;
            DisableAltF4State = other.DisableAltF4State;
        }

        #endregion Constructors

        #region Interface implementations

        [System.Xml.Serialization.XmlIgnore]
        public Common.Device Device
        {
            get { return Profile.Device; }
            set { Profile.Device = value; }
        }

        public Common.Feature Feature
        {
            get { return _feature; }
        }

        #endregion Interface implementations

        public override int GetHashCode()
        {
            // Starts from 19 * 87 = 1653 and folds in each of the six values in turn as hash * 87
            // + valueHash. These are the same values that Equals compares.
            return (((((unchecked(19 * 87) + Feature.GetHashCode()) * 87 + Profile.GetHashCode()) * 87 + State.GetHashCode()) * 87 + DisableWindowsKeyState.GetHashCode()) * 87 + DisableAltTabState.GetHashCode()) * 87 + DisableAltF4State.GetHashCode();
        }

        public override bool Equals(Object obj)
        {
            var other = obj as GamingMode;

            if (other == null)
            {
                return false;
            }

            return Equals(other);
        }

        public bool Equals(GamingMode other)
        {
            // Feature and Profile are compared by their own Equals, so equality here is only as
            // deep as theirs.
            return other != null &&
                  Feature.Equals(other.Feature) &&
                  Profile.Equals(other.Profile) &&
                  State.Equals(other.State) &&
                  DisableWindowsKeyState.Equals(other.DisableWindowsKeyState) &&
                  DisableAltTabState.Equals(other.DisableAltTabState) &&
                  DisableAltF4State.Equals(other.DisableAltF4State);
        }

        public override string ToString()
        {
            // Feature and Profile add their own ToString text, and each later value starts on a
            // new line.
            return Feature + Environment.NewLine +
                   Profile + Environment.NewLine +
                   "State: " + State + Environment.NewLine +
                   "DisableWindowsKeyState: " + DisableWindowsKeyState + Environment.NewLine +
                   "DisableAltTabState: " + DisableAltTabState + Environment.NewLine +
                   "DisableAltF4State: " + DisableAltF4State;
        }
    }        
}
