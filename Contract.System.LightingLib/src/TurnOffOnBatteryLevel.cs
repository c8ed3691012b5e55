/*
 * Stores whether lighting turns off at a battery level, and the percentage that sets that level;
 * by default it is off at 50. It serializes as a data contract in field order. It offers value
 * equality, hashing and a labelled text form.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using Contract.Common;

namespace Contract.System.LightingLib
{
    [Serializable]
    [DataContract]
    public class TurnOffOnBatteryLevel : ICloneable, IEquatable<TurnOffOnBatteryLevel>
    {
        [DataMember(Order = 1)]
        [DefaultValue(false)]
        public bool State { get; set; }

        [DataMember(Order = 2)]
        [DefaultValue(50)]
        public uint Percentage { get; set; }

        object ICloneable.Clone() { return Clone(); }

        /// <summary>
        /// Returns whatever the Copy extension produces; the interface Clone forwards here.
        /// </summary>
        public TurnOffOnBatteryLevel Clone() { return this.Copy(); }

        public TurnOffOnBatteryLevel()
        {
            State = false;
            // Percentage is not range-checked, so values above 100 are kept as given.
            Percentage = 50;
        }

        /// <summary>
        /// Copies both values; other must be non-null or this throws.
        /// </summary>
        public TurnOffOnBatteryLevel(TurnOffOnBatteryLevel other)
        {
            State = other.State;
            Percentage = other.Percentage;
        }

        public override int GetHashCode()
        {
            // With defaults: 19*87+0=1653 for false, then 1653*87+50=143861.
            int hash = 19;
            hash = hash * 87 + this.State.GetHashCode();
            hash = hash * 87 + this.Percentage.GetHashCode();
            return hash;
        }

        public override bool Equals(Object obj)
        {
            TurnOffOnBatteryLevel o = obj as TurnOffOnBatteryLevel;
            if (o == null)
            {
                return false;
            }

            return Equals(o);
        }

        public bool Equals(TurnOffOnBatteryLevel other)
        {
            if (other == null)
            {
                return false;
            }

            // Both values must match; a null or non-matching argument has already returned false.
            return State.Equals(other.State)
                   && Percentage.Equals(other.Percentage);
        }

        public override String ToString()
        {
            return $@"BatteryLevel State: {State}{Environment.NewLine}BatteryLevel Percentage: {Percentage}{Environment.NewLine}";
        }
    }
}
