/*
 * Models an acceleration feature: a fixed name and id held in a Feature, a Profile that also
 * carries the Device, and an unsigned Value. Equality, hashing and text output all combine
 * Feature, Profile and Value. The data contract serializes Profile then Value, while XML
 * serialization skips Profile and Device.
 */
using System;
using System.Diagnostics.Contracts;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Contract.Common;

namespace Contract.AccelerationLib
{
    [Serializable]
    [DataContract]
    public class Acceleration : IFeature, IEquatable<Acceleration>, ICloneable
    {
        public static readonly string _name = "Acceleration";
        public static readonly Guid   _id = Guid.Parse("50E33E9D-962C-4434-B344-2A833EC086BB");
        #region member vars and props
        /// <summary>
        /// Readonly, so only the constructors set it, and the Feature property has no setter.
        /// </summary>
        private readonly Feature _feature;

        [DataMember(Order = 1)]
        [XmlIgnore]
        public Profile Profile { get; set; } 

        [DataMember(Order = 2)]
        [System.ComponentModel.DefaultValue(0)]
        public uint Value { get; set; }
        #endregion

        #region Construct/Destruct
        public Acceleration()
        {
            _feature = new Feature();
            // Feature is the property returning the _feature just created, so these lines must
            // follow that assignment.
            Feature.Name = _name;
            Feature.Id = _id;
            Profile = new Profile();
            Value = 0;
        }
        object ICloneable.Clone()
        {
            return Clone();
        }
        public Acceleration Clone()
        {
            return this.Copy();
        }
        public Acceleration(Acceleration other)
        {
            _feature = other.Feature;
            Profile = other.Profile;
            Value = other.Value;
        }
        #endregion

        #region IFeature interface methods
        [XmlIgnore]
        public Device Device { get { return Profile.Device; } set { Profile.Device = value; } }
        public Feature Feature { get { return _feature; } } 

        public override int GetHashCode()
        {
            // Unchecked lets the multiply-add wrap on overflow instead of throwing.
            unchecked
            {
                int hash = 19;
                hash = hash * 87 + Feature.GetHashCode();
                hash = hash * 87 + Profile.GetHashCode();
                hash = hash * 87 + Value.GetHashCode();                
                return hash;
            }
        }
        public override bool Equals(object obj)
        {   
            // The as cast yields null for null or non-Acceleration arguments, which return false.
            Acceleration acceleration = obj as Acceleration;
            if (acceleration == null) return false;
            return Equals(acceleration);
        }
        public bool Equals(Acceleration other)
        {
            if (other != null &&
                Feature.Equals(other.Feature) &&
                Profile.Equals(other.Profile))
            {
                return Value.Equals(other.Value);
            }
            return false;
        }
        public override string ToString()
        {
            // Three lines, the last reading e.g. "Value: 5".
            return Feature + Environment.NewLine +
                Profile + Environment.NewLine +
                "Value: " + Value;
        }

        #endregion
    }
}
