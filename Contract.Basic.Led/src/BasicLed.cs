using System;

using System.Runtime.Serialization;

using Contract.Common;

namespace Contract.Basic.Led
{
    /// <summary>
    ///  Represents a basic LED. Based on Contract.Common.BasicFeature.
    /// </summary>
    [Serializable]
    [DataContract]
    public class BasicLed : IFeature, IEquatable<BasicLed>
    {
        /// <summary>
        /// Every instance made by the default constructor is stamped with this name and id.
        /// </summary>
        public static readonly string _name = @"BasicLed";
        public static readonly Guid   _id   = Guid.Parse("9A80D7B4-E37D-44D1-9434-BE687DE18D8A");

        /// <summary>
        /// The BasicFeature is containing the Feature and Device properties.
        /// </summary>
        [DataMember(Order = 1)]
        public BasicFeature BasicFeature { get; set; }

        /// <summary>
        /// Current state of the basic LED feature.
        /// 
        /// Value / Description /
        /// ---------------------
        /// 0 / switched off
        /// 1 / switched on
        /// </summary>
        [DataMember(Order = 2)]
        public uint State { get; set; }
        #region Constructors

        /// <summary>
        /// Create new basic (optical) LED instance.
        /// </summary>
        public BasicLed()
        {
            // BasicFeature must be assigned before its Feature is written to on the next lines.
            BasicFeature         = new BasicFeature();
            BasicFeature.Feature.Name   = _name;
            BasicFeature.Feature.Id     = _id;
            State = 0;
        }

        /// <summary>
        /// Create new basic LED from another one.
        /// </summary>
        /// <param name="other">Another basic LED.</param>
        public BasicLed(BasicLed other)
        {
            // other must not be null; the new instance takes the same BasicFeature value that
            // other holds.
            BasicFeature = other.BasicFeature;
            State         = other.State;
        }

        #endregion
        /// <summary>
        /// Gets or sets the device this LED is attached to.
        /// </summary>
        public Device Device
        {
            // Device and Feature read through BasicFeature, so a null BasicFeature makes them
            // throw.
            get { return BasicFeature.Device;  }
            set { BasicFeature.Device = value; }
        }

        /// <summary>
        /// Gets the feature metadata.
        /// </summary>
        public Feature Feature
        {
            get   {  return BasicFeature.Feature; }
        }
        public override int GetHashCode()
        {
            unchecked
            {
                // unchecked lets the multiply-and-add wrap on overflow instead of throwing.
                int hashCode = 19; // seed
                // The hash changes when State changes, so an instance must not be mutated while it
                // is a key in a hash-based collection.
                hashCode = (hashCode * 87) + BasicFeature.GetHashCode();
                hashCode = (hashCode * 87) + State.GetHashCode();

                return hashCode;
            }
        }

        public override bool Equals(object obj)
        {
            // Null and objects that are not BasicLed compare unequal.
            BasicLed basicLed = obj as BasicLed;
            if (basicLed != null)
            {
                return Equals(basicLed);
            }
            return false;
        }

        #region IEquatable<BasicLed> Members
        /// <summary>
        /// Checks for equality with another basic LED instance.
        /// </summary>
        /// <param name="other">Another basic LED instance.</param>
        /// <returns>True if equal, false if not.</returns>
        public bool Equals(BasicLed other)
        {
            // Equality is decided by BasicFeature's own == and the State value, matching the
            // fields used in GetHashCode.
            return other != null
                   && BasicFeature == other.BasicFeature
                   && State == other.State;
        }
        #endregion

        public override string ToString()
        {
            return BasicFeature + Environment.NewLine + 
                   "State: " + State;

        }
    }
}
