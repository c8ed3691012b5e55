/*
 * Holds a device and its ordered list of Avago calibration entries, in a form that both
 * DataContractSerializer and XmlSerializer can handle. Each entry holds one AvagoSensorData.
 * Equality, hashing and ToString each pass down that chain, so a field added at any level must
 * also be added to that level's Equals, GetHashCode and ToString.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Contract.Common;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Common.AvagoSensorCalibrationDataLib
{
    [Serializable]
    [DataContract]
    public class AvagoCalibration : IEquatable<AvagoCalibration>
    {
        /// <summary>
        /// XmlSerializer skips Device, so after an XML round trip it holds the fresh Device from
        /// the constructor. DataContractSerializer does carry it.
        /// </summary>
        [DataMember(Order = 1)]
        [XmlIgnore]
        public Device Device { get;  set; }

        /// <summary>
        /// Static, so it is shared by all instances and is not part of equality, hashing or the
        /// serialized data.
        /// </summary>
        static public readonly Guid _id = Guid.Parse(@"D4AAFFE5-1F42-472D-AD77-FA02CC6E4E47");

        /// <summary>
        /// IsRequired makes DataContractSerializer reject input that lacks this element instead of
        /// leaving the list unset.
        /// </summary>
        [DataMember(Order = 2, IsRequired=true)]
        public List<AvagoCalibrationData> CustomCalibrationData { get;  set; }

        public AvagoCalibration()
        {
            this.Device = new Device();
            this.CustomCalibrationData = new List<AvagoCalibrationData>();
            return;
        }

        public override int GetHashCode()
        {
            // The entries are hashed in list order, matching Equals.
            unchecked
            {
                // The seed is 19 * 87 = 1653, and unchecked lets the repeated multiply wrap around
                // instead of throwing.
                int hash = 19 * 87 + this.Device.GetHashCode();
                foreach (AvagoCalibrationData data in this.CustomCalibrationData)
                    hash = hash * 87 + (data == null ? 0 : data.GetHashCode());
                return (hash);
            }
        }

        public override bool Equals(Object obj)
        {
            AvagoCalibration other = obj as AvagoCalibration;

            if (other == null)
                return (false);

            return (this.Equals(other));
        }

        public bool Equals(AvagoCalibration other)
        {
            if (other == null)
                return (false);

            if (!this.Device.Equals(other.Device))
                return (false);

            // Order counts: [A, B] and [B, A] have equal counts but fail at index 0 in the loop
            // below.
            if (other.CustomCalibrationData == null || this.CustomCalibrationData.Count != other.CustomCalibrationData.Count)
                return (false);

            for (int index = 0; index < this.CustomCalibrationData.Count; index++)
                if (!this.CustomCalibrationData[index].Equals(other.CustomCalibrationData[index]))
                    return (false);


            return (true);
        }

        public override string ToString()
        {
            // String.Join calls ToString on each entry and puts a line break between entries.
            string CustomCalibrationDataResult = String.Join(Environment.NewLine, this.CustomCalibrationData);

            return (this.Device + Environment.NewLine + "Avago data: " + Environment.NewLine + CustomCalibrationDataResult);
        }
    }
}
