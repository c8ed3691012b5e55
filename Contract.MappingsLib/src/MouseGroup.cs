/*
 * Pairs a mouse assignment with a turbo-mode setting as a data contract, with value equality over
 * both. A group counts as set only when MouseAssignment is not Invalid. TurboMode is judged by its
 * own HasValue, and that also decides whether it is serialized.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Contract.MappingsLib
{
    [DataContract]
    [Serializable]
    public class MouseGroup: IEquatable<MouseGroup>, ICloneable
    {
        [DataMember(Order = 1)]
        [DefaultValue(MouseAssignment.Invalid)]
        public MouseAssignment MouseAssignment { get; set; }

        [DataMember(Order = 2)]
        public TurboMode TurboMode { get; set; }
        public bool ShouldSerializeTurboMode()
        {
            // The null-conditional makes a null TurboMode yield null, which is not equal to true,
            // so a turbo setting that is null or has no value is omitted.
            return TurboMode?.HasValue() == true;
        }

        public MouseGroup()
        {
            MouseAssignment = MouseAssignment.Invalid;
            TurboMode = new TurboMode();
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        public MouseGroup Clone()
        {
            return this.Copy();
        }

        public bool HasValue()
        {
            return !MouseAssignment.Equals(MouseAssignment.Invalid);
        }

        /// <summary>
        /// TurboMode is copied by reference, so both groups share one TurboMode object.
        /// </summary>
        public MouseGroup(MouseGroup other)
        {
            MouseAssignment = other.MouseAssignment;
            TurboMode = other.TurboMode;
        }

        public override Int32 GetHashCode()
        {
            unchecked
            {
                // GetHashCode and Equals call TurboMode directly, so both expect it to be
                // non-null.
                return ((19 * 87) + MouseAssignment.GetHashCode()) * 87 + TurboMode.GetHashCode();
            }
        }

        public override bool Equals(Object obj)
        {
            return Equals(obj as MouseGroup);
        }

        public bool Equals(MouseGroup other)
        {
            if (other != null)
            {
                if (MouseAssignment.Equals(other.MouseAssignment))
                {
                    return TurboMode.Equals(other.TurboMode);
                }
            }
            return false;
        }

        public override String ToString()
        {
            return "Mouse Assignment: " + MouseAssignment + Environment.NewLine + "Turbo Mode: " + TurboMode;
        }
    }
}
