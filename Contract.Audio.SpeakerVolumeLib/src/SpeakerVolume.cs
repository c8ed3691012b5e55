/*
 * Represents a speaker volume feature as a serializable data contract: a State and a Value
 * alongside a GenericFeature that carries the feature's name, id and device. The default
 * constructor stamps the fixed name and id onto the GenericFeature's Feature. The Device and
 * Feature properties read through to that GenericFeature. Equality and hashing combine Feature,
 * GenericFeature, State and Value, so two instances match only when all four agree.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.ComponentModel;

using Contract.Common;

namespace Contract.Audio.SpeakerVolumeLib
{
    [Serializable]
    [DataContract]
    public class SpeakerVolume : IFeature, IEquatable<SpeakerVolume>, ICloneable
    {
        public static readonly string _name = "SpeakerVolume";
        public static readonly Guid _id = Guid.Parse("5A2B4E4B-97D5-4A1B-95AD-0A369A8728CA");

        /// <summary>
        /// GenericFeature stays in the data contract but is left out of XML serialization by
        /// XmlIgnore.
        /// </summary>
        [DataMember(Order = 1)]
        [XmlIgnore]
        public GenericFeature GenericFeature { get; set; }

        [DataMember(Order = 2)]
        [DefaultValue(0)]
        public UInt32 State { get; set; }

        [DataMember(Order = 3)]
        [DefaultValue(0)]
        public UInt32 Value { get; set; }

        public SpeakerVolume()
        {
            // GenericFeature must exist before the next two lines set fields on its Feature.
            GenericFeature = new GenericFeature();
            GenericFeature.Feature.Name = _name;
            GenericFeature.Feature.Id = _id;
            State = 0;
            Value = 0;
        }

        public SpeakerVolume(SpeakerVolume other)
        {
            // other must be non-null, and its GenericFeature is assigned rather than newly
            // constructed.
            GenericFeature = other.GenericFeature;
            State = other.State;
            Value = other.Value;
        }

        object ICloneable.Clone()
        {
            // Delegates to the typed Clone so both entry points share the Copy helper.
            return this.Clone();
        }

        public SpeakerVolume Clone()
        {
            return this.Copy();
        }

        public Device Device
        {
            get { return GenericFeature.Device; }
            set { GenericFeature.Device = value; }
        }

        public Feature Feature
        {
            get { return GenericFeature.Feature; }
        }

        public override int GetHashCode()
        {               
            // Seeds with 19 and folds each field in by multiplying by 87, covering the same fields
            // Equals compares.
            int hash = 19;
            hash = (hash * 87) + Feature.GetHashCode();
            hash = (hash * 87) + GenericFeature.GetHashCode();
            hash = (hash * 87) + State.GetHashCode();
            hash = (hash * 87) + Value.GetHashCode();
            return hash;
        }

        public override bool Equals(object obj)
        {
            var other = obj as SpeakerVolume;
            // Non-SpeakerVolume objects and null both fail the cast and give false.
            if (other == null)
                return false;

            return Equals(other);
        }

        public bool Equals(SpeakerVolume other)
        {
            return (other != null
                 && this.Feature.Equals(other.Feature)
               && this.GenericFeature.Equals(other.GenericFeature)
               && this.State.Equals(other.State)
               && this.Value.Equals(other.Value));
        }

        public override string ToString()
        {
            return GenericFeature + Environment.NewLine
                + "State: " + State + Environment.NewLine
                + "Value: " + Value;
        }

    }
}
