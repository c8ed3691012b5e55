/*
 * Describes one calibration entry: a surface, a Guid identifier and one AvagoSensorData. Equality
 * and hashing cover all three. The ShouldSerialize methods let XmlSerializer leave out the Id and
 * the sensor data while they still hold the defaults set by the constructor.
 */
using System;
using System.ComponentModel;
using Common.SensorCalibrationLib;
using Contract.SensorCalibrationLib;
using System.Runtime.Serialization;

namespace Common.AvagoSensorCalibrationDataLib
{
    [Serializable]
    [DataContract]
    public class AvagoCalibrationData : IEquatable<AvagoCalibrationData>
    {
        [DataMember(Order = 1)]
        [DefaultValue(SurfaceID.Invalid)]
        public SurfaceID SurfaceID { get; set; }

        [DataMember(Order = 2)]
        public Guid Id { get; set; }
        /// <summary>
        /// XmlSerializer picks up this ShouldSerialize method by its name and writes Id only when
        /// it is not Guid.Empty.
        /// </summary>
        public bool ShouldSerializeId()
        {
            return (!this.Id.Equals(Guid.Empty));
        }

        [DataMember(Order = 3)]
        public AvagoSensorData SensorData
        {
            get;
            set;
        }
        /// <summary>
        /// Relies on HasValue, so sensor data whose nine parameters are all zero is left out of XML
        /// output.
        /// </summary>
        public bool ShouldSerializeSensorData()
        {
            return (this.SensorData.HasValue());
        }

        public AvagoCalibrationData()
        {
            this.SurfaceID = SurfaceID.Invalid;
            this.Id = Guid.Empty;
            this.SensorData = new AvagoSensorData();
        }

        public override int GetHashCode()
        {
            // Combines the same three fields that Equals compares, so equal entries get equal
            // hashes.
            return ((19 * 87 + this.SurfaceID.GetHashCode()) * 87 + this.Id.GetHashCode()) * 87 + this.SensorData.GetHashCode();
        }

        public override bool Equals(Object obj)
        {
            AvagoCalibrationData other = obj as AvagoCalibrationData;

            if (other == null)
                return (false);

            return (this.Equals(other));
        }

        public bool Equals(AvagoCalibrationData other)
        {
            // All three must match. SensorData is compared only after SurfaceID and Id both agree.
            if (other != null && this.SurfaceID.Equals( other.SurfaceID ))
                if (this.Id.Equals(other.Id))
                    return (this.SensorData.Equals(other.SensorData));
            return (false);
        }

        public override string ToString()
        {
            return ("Surface Id: " + this.SurfaceID + Environment.NewLine + "Id: " + this.Id + Environment.NewLine + "SensorData: " + this.SensorData);
        }
    }
}
