/*
 * Stores a sensitivity assignment, X and Y values and an Independent flag as a data contract, with
 * value equality over all four fields. The constructor sets exactly the values the DefaultValue
 * attributes declare, so serializers that drop defaults write little for a fresh group. HasValue
 * asks only whether the assignment is not Invalid; X, Y and Independent do not affect it.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Contract.MappingsLib
{
    [DataContract]
    [Serializable]
    public class SensitivityGroup: IEquatable<SensitivityGroup>, ICloneable
    {
        [DataMember(Order = 1)]
        [DefaultValue(SensitivityAssignment.Invalid)]
        public SensitivityAssignment SensitivityAssignment { get; set; }

        [DataMember(Order = 2)]
        [DefaultValue(0)]
        public UInt32 X { get; set; }

        [DataMember(Order = 3)]
        [DefaultValue(0)]
        public UInt32 Y { get; set; }

        [DataMember(Order = 4)]
        [DefaultValue(false)]
        public bool Independent { get; set; }

        public SensitivityGroup()
        {
            SensitivityAssignment = SensitivityAssignment.Invalid;
            X = 0;
            Y = 0;
            Independent = false;
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        public SensitivityGroup Clone()
        {
            return this.Copy();
        }

        public bool HasValue()
        {
            return !SensitivityAssignment.Equals(SensitivityAssignment.Invalid);
        }

        /// <summary>
        /// All four fields are value types, so this copy is fully independent of the source.
        /// </summary>
        public SensitivityGroup(SensitivityGroup other)
        {
            SensitivityAssignment = other.SensitivityAssignment;
            X = other.X;
            Y = other.Y;
            Independent = other.Independent;
        }

        public override Int32 GetHashCode()
        {
            unchecked
            {
                // Seed 1653 is 19 * 87, and each later field multiplies the running total by 87
                // before adding its hash. With four fields the seed alone contributes 1653 * 87^3
                // = 1,088,505,459, so large field hashes can push past Int32.MaxValue, where
                // unchecked makes the sum wrap.
                return ((((19 * 87) + SensitivityAssignment.GetHashCode()) * 87 + X.GetHashCode()) * 87 + Y.GetHashCode()) * 87 + Independent.GetHashCode();
            }
        }

        public override bool Equals(Object obj)
        {
            return Equals(obj as SensitivityGroup);
        }

        public bool Equals(SensitivityGroup other)
        {
            // Fields are compared in declaration order and the first mismatch returns false; a
            // null other also returns false.
            if (other != null)
            {
                if (SensitivityAssignment.Equals(other.SensitivityAssignment))
                {
                    if (X.Equals(other.X))
                    {
                        if (Y.Equals(other.Y))
                        {
                            return Independent.Equals(other.Independent);
                        }
                    }
                }
            }
            return false;
        }

        public override String ToString()
        {
            return "Sensitivity Assignment: " + SensitivityAssignment + Environment.NewLine + "X Value: " + X + Environment.NewLine + "Y Value: " + Y + Environment.NewLine + "Independent Value: " + Independent;
        }
    }
}
