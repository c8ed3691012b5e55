/*
 * A serializable feature record that pairs a fixed feature identity with a profile and two
 * keyboard flags, the FN key state and the media key state. The parameterless constructor builds a
 * fresh Feature stamped with the static name and id. The copy constructor reuses the other
 * instance's Feature and Profile objects. Equality and hashing combine the same four values, so
 * instances match only when all four agree.
 */
using Contract.Common;
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Contract.System.FunctionSwitchLib
{
    [Serializable]
    [DataContract]
    public class FunctionSwitch : IFeature, IEquatable<FunctionSwitch>, ICloneable
    {
        public static readonly string _name = "FunctionSwitch";
        public static readonly Guid _id = Guid.Parse("0C03ECF0-C57C-484A-A18C-20BC19951E85");
        readonly Feature _feature;

        [XmlIgnore]
        [DataMember(Order = 1)]
        public Profile Profile { get; set; }

        [DefaultValue(false)]
        [DataMember(Order = 2)]
        public bool FNKeyState { get; set; }

        [DefaultValue(false)]
        [DataMember(Order = 3)]
        public bool MediaKeyState { get; set; }

        public FunctionSwitch()
        {
            _feature = new Feature();
            // Writes go through the Feature getter into _feature, so this must come after the
            // assignment above, or it would hit a null reference.
            Feature.Name = _name;
            Feature.Id = _id;
            Profile = new Profile();
            FNKeyState = false;
            MediaKeyState = false;
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        public FunctionSwitch Clone()
        {
            return this.Copy();
        }

        public FunctionSwitch(FunctionSwitch other)
        {
            // Shares the other instance's Feature and Profile objects rather than building new
            // ones, so a change made through either instance shows in both; other must not be
            // null.
            _feature = other.Feature;
            Profile = other.Profile;
            FNKeyState = other.FNKeyState;
            MediaKeyState = other.MediaKeyState;
        }

        [XmlIgnore]
        public Device Device
        {
            // Reads and writes pass straight through to Profile, so both throw if Profile was set
            // to null.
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
                // The arithmetic may overflow and simply wraps; the first step gives 19 * 87 =
                // 1653 plus the Feature hash.
                var hash = 19;
                hash = hash * 87 + Feature.GetHashCode();
                hash = hash * 87 + Profile.GetHashCode();
                hash = hash * 87 + FNKeyState.GetHashCode();
                hash = hash * 87 + MediaKeyState.GetHashCode();
                return hash;
            }
        }

        public override bool Equals(object obj)
        {
            var rhs = obj as FunctionSwitch;
            if (rhs == null)
            {
                return false;
            }

            return Equals(rhs);
        }

        public bool Equals(FunctionSwitch other)
        {
            // Must compare exactly the members hashed above, so equal instances keep equal hash
            // codes.
            return (other != null) &&
                   Feature.Equals(other.Feature) &&
                   Profile.Equals(other.Profile) &&
                   FNKeyState.Equals(other.FNKeyState) &&
                   MediaKeyState.Equals(other.MediaKeyState);
        }

        public override string ToString()
        {
            return Feature +
                   Environment.NewLine +
                   Profile +
                   Environment.NewLine +
                   "FNKeyState: " + FNKeyState +
                   Environment.NewLine +
                   "MediaKeyState: " + MediaKeyState +
                   Environment.NewLine;
       }
   }
}
