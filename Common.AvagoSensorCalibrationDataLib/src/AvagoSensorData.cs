/*
 * Holds the nine unsigned calibration parameters of one Avago sensor entry, with field-by-field
 * equality, a matching hash, a readable dump and an all-zero test. All nine start at zero, the
 * same as their DefaultValue attributes. HasValue treats that all-zero state as holding no data,
 * and AvagoCalibrationData uses it to decide whether to write the sensor data to XML. Adding a
 * parameter means updating the constructor, HasValue, GetHashCode, Equals and ToString together.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Common.AvagoSensorCalibrationDataLib
{
    [Serializable]
    [DataContract]
    public class AvagoSensorData : IEquatable<AvagoSensorData>
    {
        /// <summary>
        /// The DataMember Order numbers fix the element sequence Param0 through Param8 in
        /// data-contract output, so renumbering them changes the serialized layout.
        /// </summary>
        [DataMember(Order = 1)]
        [DefaultValue(0)]
        public UInt32 Param0 { get; set; }

        [DataMember(Order = 2)]
        [DefaultValue(0)]
        public UInt32 Param1 { get; set; }

        [DataMember(Order = 3)]
        [DefaultValue(0)]
        public UInt32 Param2 { get; set; }

        [DataMember(Order = 4)]
        [DefaultValue(0)]
        public UInt32 Param3 { get; set; }

        [DataMember(Order = 5)]
        [DefaultValue(0)]
        public UInt32 Param4 { get; set; }

        [DataMember(Order = 6)]
        [DefaultValue(0)]
        public UInt32 Param5 { get; set; }

        [DataMember(Order = 7)]
        [DefaultValue(0)]
        public UInt32 Param6 { get; set; }

        [DataMember(Order = 8)]
        [DefaultValue(0)]
        public UInt32 Param7 { get; set; }

        [DataMember(Order = 9)]
        [DefaultValue(0)]
        public UInt32 Param8 { get; set; }


        /// <summary>
        /// Sets every parameter to zero, the same values the DefaultValue attributes declare, so a
        /// new instance reports HasValue false.
        /// </summary>
        public AvagoSensorData()
        {
            this.Param0 = 0;
            this.Param1 = 0;
            this.Param2 = 0;
            this.Param3 = 0;
            this.Param4 = 0;
            this.Param5 = 0;
            this.Param6 = 0;
            this.Param7 = 0;
            this.Param8 = 0;
        }

        /// <summary>
        /// Returns false only when all nine parameters are zero. For example, Param3 = 5 with the
        /// rest zero gives true.
        /// </summary>
        public bool HasValue()
        {
            if (this.Param0.Equals(0) && this.Param1.Equals(0) && this.Param2.Equals(0) && this.Param3.Equals(0) && this.Param4.Equals(0) && this.Param5.Equals(0) && this.Param6.Equals(0) && this.Param7.Equals(0) && this.Param8.Equals(0))
                return (false);

            return (true);
        }

        public override int GetHashCode()
        {
            // Each parameter is multiplied by a different power of 87, so the hash depends on both
            // the value and its position. Param0 = 1 with the rest zero hashes differently from
            // Param1 = 1 with the rest zero.
            return ((((((((19 * 87 + this.Param0.GetHashCode()) * 87 + this.Param1.GetHashCode()) * 87 + this.Param2.GetHashCode()) * 87 + this.Param3.GetHashCode()) * 87 + this.Param4.GetHashCode()) * 87 + this.Param5.GetHashCode()) * 87 + this.Param6.GetHashCode()) * 87 + this.Param7.GetHashCode()) * 87 + this.Param8.GetHashCode();
        }

        public override bool Equals(Object obj)
        {
            AvagoSensorData other = obj as AvagoSensorData;

            if (other == null)
                return (false);

            return (this.Equals(other));
        }

        public bool Equals(AvagoSensorData other)
        {
            if (other != null)
            {
                // Stops at the first parameter that differs and returns true only when all nine
                // match.
                if (this.Param0.Equals(other.Param0))
                    if (this.Param1.Equals(other.Param1))
                        if (this.Param2.Equals(other.Param2))
                            if (this.Param3.Equals(other.Param3))
                                if (this.Param4.Equals(other.Param4))
                                    if (this.Param5.Equals(other.Param5))
                                        if (this.Param6.Equals(other.Param6))
                                            if (this.Param7.Equals(other.Param7))
                                                if (this.Param8.Equals(other.Param8))
                                                    return (true);
            }

            return (false);
        }


        public override string ToString()
        {
            // Writes one "ParamN: value" line per parameter with no trailing line break, so
            // AvagoCalibrationData.ToString can append it directly after its "SensorData: " label.
            return ("Param0: " + this.Param0 + Environment.NewLine +
                    "Param1: " + this.Param1 + Environment.NewLine +
                    "Param2: " + this.Param2 + Environment.NewLine +
                    "Param3: " + this.Param3 + Environment.NewLine +
                    "Param4: " + this.Param4 + Environment.NewLine +
                    "Param5: " + this.Param5 + Environment.NewLine +
                    "Param6: " + this.Param6 + Environment.NewLine +
                    "Param7: " + this.Param7 + Environment.NewLine +
                    "Param8: " + this.Param8);
        }
    }
}
