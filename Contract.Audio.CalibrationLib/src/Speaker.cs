/*
 * Describes one speaker by an id string and four angles (current, default, minimum and maximum).
 * Equality and hashing are based on the values of all five fields, and the text form puts one
 * field on each line; the containing calibration relies on these for its own comparison and
 * hashing. A new speaker starts with an empty id and zero angles.
 */
namespace Contract.Audio.CalibrationLib
{
    using System;
    using System.ComponentModel;
    using System.Runtime.Serialization;

    [Serializable()]
    [DataContract]
    public class Speaker : IEquatable<Speaker>, ICloneable
    {
        /// <summary>
        /// An empty id rather than null keeps GetHashCode and Equals working, since both call
        /// methods on SpeakerID directly.
        /// </summary>
        public Speaker()
        {
            SpeakerID = "";
            Angle = 0.0f;
            DefaultAngle = 0.0f;
            MinAngle = 0.0f;
            MaxAngle = 0.0f;
        }
        object ICloneable.Clone()
        {
            return Clone();
        }
        public Speaker Clone()
        {
            return this.Copy();
        }

        /// <summary>
        /// Field-by-field copy of another speaker, which must not be null; sharing the id string is
        /// harmless because strings are immutable.
        /// </summary>
        public Speaker(Speaker other)
        {
            SpeakerID = other.SpeakerID;
            Angle = other.Angle;
            DefaultAngle = other.DefaultAngle;
            MinAngle = other.MinAngle;
            MaxAngle = other.MaxAngle;
        }

        [DataMember(Order = 1), DefaultValue("")]
        public string SpeakerID { get; set; }

        [DataMember(Order = 2), DefaultValue(0.0f)]
        public float Angle { get; set; }

        [DataMember(Order = 3), DefaultValue(0.0f)]
        public float DefaultAngle { get; set; }

        [DataMember(Order = 4), DefaultValue(0.0f)]
        public float MinAngle { get; set; }

        [DataMember(Order = 5), DefaultValue(0.0f)]
        public float MaxAngle { get; set; }

        /// <summary>
        /// Same scheme as the calibration hash: seed 19, then the hash times 87 plus each field's
        /// hash in declaration order, with overflow wrapping inside unchecked.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                int hash = 19;
                hash = hash * 87 + SpeakerID.GetHashCode();
                hash = hash * 87 + Angle.GetHashCode();
                hash = hash * 87 + DefaultAngle.GetHashCode();
                hash = hash * 87 + MinAngle.GetHashCode();
                hash = hash * 87 + MaxAngle.GetHashCode();
                return hash;
            }
        }
        public override bool Equals(object obj)
        {
            var other = obj as Speaker;
            if (other == null) return false;
            return Equals(other);
        }
        public bool Equals(Speaker other)
        {
            if (other == null) return false;
            // String comparison here is ordinal and case-sensitive, so ids that differ only in
            // letter case are different speakers.
            if (!SpeakerID.Equals(other.SpeakerID)) return false;
            // float.Equals treats NaN as equal to NaN, unlike the == operator, so a speaker
            // holding NaN angles still equals its own copy.
            if (!Angle.Equals(other.Angle)) return false;
            if (!DefaultAngle.Equals(other.DefaultAngle)) return false;
            if (!MinAngle.Equals(other.MinAngle)) return false;
            if (!MaxAngle.Equals(other.MaxAngle)) return false;
            return true;
        }
        public override string ToString()
        {
            return "SpeakerID: " + SpeakerID
                + Environment.NewLine + "Angle: " + Angle
                + Environment.NewLine + "DefaultAngle: " + DefaultAngle
                + Environment.NewLine + "MinAngle: " + MinAngle
                + Environment.NewLine + "MaxAngle: " + MaxAngle;
        }      
    }
}
