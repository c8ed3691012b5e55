/*
 * Pairs a feature record with a device for contracts that have no profile; equality and hashing
 * cover both.
 */
using System;
using System.Runtime.Serialization;

namespace Contract.Common
{
    /// <summary>
    /// The feature record and device that a contract without a profile delegates to.
    /// </summary>
    [Serializable, DataContract]
    public class GenericFeature : IFeature, IEquatable<GenericFeature>
    {
        [DataMember(Order = 1)]
        public Feature Feature { get; set; }

        [DataMember(Order = 2)]
        public Device Device { get; set; }

        public GenericFeature()
        {
            Feature = new Feature();
            Device = new Device();
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // A null Device adds 0 to the hash instead of throwing. With a device present, its
                // hash depends on Device's four hashed fields.
                return (19 * 87 + Feature.GetHashCode()) * 87 + (Device == null ? 0 : Device.GetHashCode());
            }
        }

        public override bool Equals(object obj) { return Equals(obj as GenericFeature); }

        public bool Equals(GenericFeature other)
        {
            // The static object.Equals treats two null members as equal, so two records whose
            // Device was set to null still compare equal.
            return other != null && Equals(Feature, other.Feature) && Equals(Device, other.Device);
        }

        public override string ToString()
        {
            return Feature + Environment.NewLine + Device;
        }
    }
}
