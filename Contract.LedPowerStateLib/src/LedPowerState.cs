/*
 * A serializable LED power-state feature that stores its value as a raw uint next to a
 * GenericFeature. The parameterless constructor stamps that GenericFeature with this type's fixed
 * name and id. Device and Feature read and write through to it. Equality and hashing combine the
 * GenericFeature with State.
 */
using Contract.Common;
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Contract.LedPowerStateLib
{
    [Serializable]
    [DataContract]
    public class LedPowerState : IFeature, IEquatable<LedPowerState>, ICloneable
    {
        #region Matchmaking

        /// <summary>
        /// Written, with _id, into the Feature of each instance built by the parameterless
        /// constructor.
        /// </summary>
        public static readonly string _name = "LedPowerState";
        public static readonly System.Guid _id = System.Guid.Parse("1ADCC228-D950-4A8E-9D1B-A593530B5DBB");

        #endregion

        /// <summary>
        /// The values carried in State.
        /// </summary>
        [DataContract]
        public enum PowerState : uint
        {
            [EnumMember]
            Off = 0,
            [EnumMember]
            On = 1,
        }

        #region Data / Properties

        [DataMember(Order = 1)]
        [XmlIgnore]
        public GenericFeature GenericFeature { get; set; }

        /// <summary>
        /// Kept as uint rather than PowerState, so nothing here limits it to Off (0) or On (1).
        /// </summary>
        [DataMember(Order = 2)]
        [DefaultValue(0)]
        public uint State { get; set; }
        #endregion

        public LedPowerState()
        {
            GenericFeature = new GenericFeature();
            GenericFeature.Feature.Name = _name;
            GenericFeature.Feature.Id = _id; 

            State = 0u;
        }

        object ICloneable.Clone()
        {
            return Clone();
        }
        public LedPowerState Clone()
        {
            return this.Copy();
        }
        /// <summary>
        /// Takes the other instance's GenericFeature as it is, without setting name or id again; a
        /// null other throws.
        /// </summary>
        public LedPowerState(LedPowerState other)
        {
            GenericFeature = other.GenericFeature;
            State = other.State;
        }

        #region IFeature Methods

        public Device Device
        {
            get { return GenericFeature.Device; }
            set { GenericFeature.Device = value; }
        }
        public Feature Feature
        {
            get { return GenericFeature.Feature; }
        }
        #endregion


        #region Object Methods

        /// <summary>
        /// unchecked lets the multiply wrap instead of throwing; for State 1 and a GenericFeature
        /// hash h the result is (1653 + h) * 87 + 1.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                var result = 19;

                result = result * 87 + GenericFeature.GetHashCode();
                result = result * 87 + State.GetHashCode();

                return result;
            }
        }

        public override bool Equals(object obj)
        {
            var other = obj as LedPowerState;

            if (other == null)
            {
                return false;
            }

            return Equals(other);
        }

        #endregion
        #region IEquatable<LedPowerState> Members

        /// <summary>
        /// Returns false for a null other; State is compared only once the GenericFeatures are
        /// equal.
        /// </summary>
        public bool Equals(LedPowerState other)
        {
            if (other != null && GenericFeature.Equals(other.GenericFeature))
            {
                return State.Equals(other.State);
            }
            return false;
        }

        #endregion



        /// <summary>
        /// Prints the GenericFeature's text, then "State: " and the number on a new line.
        /// </summary>
        public override string ToString()
        {
            return GenericFeature + Environment.NewLine +
                "State: " + State;
        }
    }
}
