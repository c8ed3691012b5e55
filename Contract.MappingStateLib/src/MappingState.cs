/*
 * Holds a named feature record made of a GenericFeature, whose Feature name and id come from this
 * class's static values, and an unsigned State. Equality, hashing and text output combine both
 * parts, while Device and Feature read through to GenericFeature, which must be set before they
 * are used.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.ComponentModel;
using Contract.Common;

namespace Contract.MappingStateLib
{
    [Serializable]
    [DataContract]
    public class MappingState : IFeature, IEquatable<MappingState>, ICloneable
    {
        public MappingState()
        {
            // The static _name and _id are initialised before any instance is built, so they are
            // ready to be stamped here.
            GenericFeature = new GenericFeature();
            GenericFeature.Feature.Name = _name;
            GenericFeature.Feature.Id = _id;
            State = 0;
        }

        object ICloneable.Clone() { return Clone(); }
        public MappingState Clone()
        {
            return this.Copy<MappingState>();
        }

        public MappingState(MappingState other)
        {
            // A null other throws a NullReferenceException here.
            GenericFeature = other.GenericFeature;
            State = other.State;
        }

        /// <summary>
        /// XmlSerializer skips this property, while the data contract writes it first.
        /// </summary>
        [DataMember(Order = 1)]
        [XmlIgnore]
        public GenericFeature GenericFeature { get; set; }

        [DataMember(Order = 2)]
        [DefaultValue(0)]
        public uint State { get; set; }

        public Device Device { get { return GenericFeature.Device; }
            set { GenericFeature.Device = value; }
        }

        public Feature Feature { get { return GenericFeature.Feature; } }

        public static readonly string _name = @"MappingState";
        public static readonly Guid _id = Guid.Parse(@"DBB4E5EB-BB58-465B-A530-98D53AC685D7");

        public override int GetHashCode()
        {
            // Example: with a GenericFeature hash of 0 and State 2, (19*87 + 0)*87 + 2 gives
            // 143813.
            return unchecked(19 * 87 + GenericFeature.GetHashCode()) * 87 + State.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            MappingState other = obj as MappingState;
            if (other == null)
                return false;
            return this.Equals(other);
        }
        public bool Equals(MappingState other)
        {
            if (other == null)
                return false;
            // GenericFeature is compared before State.
            if (!GenericFeature.Equals(other.GenericFeature))
                return false;
            return State.Equals(other.State);
        }

        public override string ToString()
        {
            return GenericFeature + Environment.NewLine
                + @"State: " + State;
        }
    }
}
