namespace Common
{
    namespace ZentevikSensorCalibrationDataLib
    {
        using Common.SensorCalibrationLib;
        using Contract.SensorCalibrationLib;
        using Common.Internal;
        using System;
        using System.Collections.Generic;
        using System.IO;
        using System.Linq;
        using System.Xml.Serialization;
        using System.Runtime.Serialization;
        using System.ComponentModel;
        using Contract.Common;

        /// <summary>
        /// Bundle the Device ID like Type and OEM.
        /// Preset calibration and Custom should be optional. Only applicable when GetCalibrationData is used.
        /// Version Preset calibration will be set as custom before writing to device flash memory
        /// Contract Class that should be implemented by Feature.
        /// </summary>
        [DataContract()]
        [Serializable()]
        public partial class ZentevikCalibration : IEquatable<ZentevikCalibration>
        {
            [DataMember(Order = 1)]
            [XmlIgnore()]
            public Device Device { get; set; }
            
            /// <summary>
            /// This guid shall be set along the member specification
            /// </summary>
            public static readonly Guid _id = new Guid("A3930CE1-E7A2-46B6-A85F-A8F6BE3FE0F4"); 
            /// <summary>
            /// Preset calibration values. If no value then no calibration for preset
            /// </summary>
            [DataMember(Order = 2)]
            public ZentevikSensorData PresetCalibrationData { get; set; }
            /// <summary>
            /// Function used to indicate if PresetCalibrationData shall be serialized or not serialize.
            /// </summary>
            public bool ShouldSerializePresetCalibrationData()
            {
                // Runs before the preset block is written, so a preset with every field at zero is
                // left out of the output. This assumes PresetCalibrationData is not null, since a
                // null value here throws.
                return this.PresetCalibrationData.HasValue();
            }
            /// <summary>
            /// Any surface specific calibrations
            /// Both item should not be null
            /// </summary>
            [DataMember(Order = 3, IsRequired = true)]
            public List<ZentevikCalibrationData> CustomCalibrationData { get; set; }

            /// <summary>
            /// Constructor
            /// </summary>
            public ZentevikCalibration()
            {
                // All three members start out non-null because Equals, GetHashCode, ToString and
                // the ShouldSerialize methods call into them without any null check.
                this.Device = new Device();
                this.PresetCalibrationData = new ZentevikSensorData();
                this.CustomCalibrationData = new List<ZentevikCalibrationData>();
            }

            /// <summary>
            /// Overriding GetHashCode method.
            /// </summary>
            /// <returns>Integer value related to the object.</returns>
            public override int GetHashCode()
            {
                // Each member is folded in as hash = hash * 87 + memberHash. With an empty Device,
                // an empty preset and an empty list, the result is (19 * 87 + d) * 87 + p, then
                // that value * 87 + c.
                int hashcode = 19;
                unchecked
                {
                    hashcode = (hashcode * 87) + this.Device.GetHashCode();
                    hashcode = (hashcode * 87) + this.PresetCalibrationData.GetHashCode();
                    // The list is hashed from its items in order, matching the order sensitive
                    // comparison in Equals.
                    int customHash = 19;
                    foreach (ZentevikCalibrationData item in this.CustomCalibrationData)
                    {
                        customHash = (customHash * 87) + (item != null ? item.GetHashCode() : 0);
                    }
                    hashcode = (hashcode * 87) + customHash;
                }
                return hashcode;
            }

            /// <summary>
            /// Equals method to know if two calibrations are same
            /// </summary>
            /// <param name="obj"> object that needs to compared to this instance</param>
            /// <returns> True if they are same i.e. all values are same else false</returns>
            public override bool Equals(object obj)
            {
                ZentevikCalibration ObjSensorInfo = obj as ZentevikCalibration;
                if (ObjSensorInfo == null)
                {
                    return false;
                }
                return this.Equals(ObjSensorInfo);
            }

            /// <summary>
            /// Implementation of IEquatable inteface to compare two ZentevikCalibration 
            /// </summary>
            public bool Equals(ZentevikCalibration other)
            {
                if (other == null)
                {
                    return false;
                }
                // Device and preset are compared by their own Equals, so a null Device or a null
                // preset on this side throws instead of returning false.
                if (!this.Device.Equals(other.Device)
                    || !this.PresetCalibrationData.Equals(other.PresetCalibrationData))
                {
                    return false;
                }
                // Custom calibrations are order sensitive. Two lists that hold the same entries in
                // a different order are not equal.
                if (this.CustomCalibrationData.Count != other.CustomCalibrationData.Count)
                {
                    return false;
                }
                // The counts already match at this point, so indexing other by i stays in range.
                for (int i = 0; i < this.CustomCalibrationData.Count; i++)
                {
                    if (!this.CustomCalibrationData[i].Equals(other.CustomCalibrationData[i]))
                    {
                        return false;
                    }
                }

                return true;
            }

            /// <summary>
            /// ToString implementation
            /// </summary>
            public override string ToString()
            {
                // string.Join calls ToString on each entry. An empty list gives an empty string,
                // so the output ends with its header line.
                string strCustom = string.Join(Environment.NewLine, this.CustomCalibrationData);
                // Device and PresetCalibrationData are turned into text through string
                // concatenation, so a null member shows up as empty text and does not throw.
                return this.Device + Environment.NewLine + "Preset calibrations: " + Environment.NewLine + this.PresetCalibrationData + Environment.NewLine + "User configured calibration data " + Environment.NewLine + strCustom;
            }
        }
        /// <summary>
        /// Sensor specific calibration data
        /// </summary>
        [DataContract()]
        [Serializable()]
        public partial class ZentevikCalibrationData : IEquatable<ZentevikCalibrationData>
        {
            /// <summary>
            /// Sensor refrence ID
            /// </summary>
            [DataMember(Order = 1)]
            [DefaultValue(SurfaceID.Invalid)]       
            public SurfaceID SurfaceID { get; set; }
            /// <summary>
            /// Guid.Empty means no identifier is set. ShouldSerializeId then leaves the member out
            /// of the output.
            /// </summary>
            [DataMember(Order = 2)]
            public Guid Id { get; set; }
            /// <summary>
            /// Function used to indicate if Id shall be serialized or not serialize.
            /// </summary>
            public bool ShouldSerializeId()
            {
                // Comparing with Guid.Empty keeps a default-constructed entry from writing an
                // all-zero identifier.
                return !this.Id.Equals(Guid.Empty);
            }

            /// <summary>
            /// Sensor position of reference surface (included in ZentevikCalibration File)
            /// </summary>
            [DataMember(Order = 3)]
            public ZentevikSensorData SensorData { get; set; }
            /// <summary>
            /// Function used to indicate if SensorData value is defined or not.
            /// </summary>
            public bool ShouldSerializeSensorData()
            {
                // Sensor data with every field at zero counts as absent and is not serialized.
                // This throws if SensorData is null.
                return this.SensorData.HasValue();
            }

            /// <summary>
            /// Constructor
            /// </summary>
            public ZentevikCalibrationData()
            {
                // This matches the DefaultValue attribute on SurfaceID, so a freshly built entry
                // counts as holding the default value.
                this.SurfaceID = SurfaceID.Invalid;
                this.Id = Guid.Empty;
                this.SensorData = new ZentevikSensorData();
            }

            /// <summary>
            /// Overriding GetHashCode method.
            /// </summary>
            /// <returns>Integer value related to the object.</returns>
            public override int GetHashCode()
            {
                int hashcode = 19;
                unchecked
                {
                    // The enum's hash is its underlying integer value, so two entries that differ
                    // only in SurfaceID still hash differently.
                    hashcode = (hashcode * 87) + this.SurfaceID.GetHashCode();
                    hashcode = (hashcode * 87) + this.Id.GetHashCode();
                    hashcode = (hashcode * 87) + this.SensorData.GetHashCode();
                }
                return hashcode;
            }

            /// <summary>
            /// Equals method to know if two calibration data are same
            /// </summary>
            /// <param name="obj"> object that needs to compared to this instance</param>
            /// <returns> True if they are same i.e. all values are same else false</returns>
            public override bool Equals(object obj)
            {
                ZentevikCalibrationData ObjSensorInfo = obj as ZentevikCalibrationData;
                if (ObjSensorInfo == null)
                {
                    return false;
                }
                return this.Equals(ObjSensorInfo);
            }

            /// <summary>
            /// Implementation of IEquatable inteface to compare two ZentevikCalibrationData 
            /// </summary>
            public bool Equals(ZentevikCalibrationData other)
            {
                if (other != null)
                {
                    // The surface and identifier are compared first, and the sensor fields are
                    // only compared when both of those match.
                    if (this.SurfaceID.Equals(other.SurfaceID) 
                        && this.Id.Equals(other.Id))
                    {
                        // This throws if this.SensorData is null. A null other.SensorData returns
                        // false.
                        return this.SensorData.Equals(other.SensorData);
                    }
                }
                return false;
            }

            /// <summary>
            /// ToString implementation
            /// </summary>
            public override string ToString()
            {
                return "Surface Id: " + this.SurfaceID + Environment.NewLine + "Id: " + this.Id + Environment.NewLine + "SensorData: " + this.SensorData;
            }
        }
        /// <summary>
        /// Sensor specific data
        /// </summary>
        [DataContract()]
        [Serializable()]
        public partial class ZentevikSensorData : IEquatable<ZentevikSensorData>
        {
            /// <summary>
            /// Offset of X
            /// Optional default value is 0
            /// </summary>
            [DataMember(Order = 1)]
            [DefaultValue(0x00)]
            public uint Offset_X { get; set; }

            /// <summary>
            /// Swing of X
            /// Optional default value is 0
            /// </summary>
            [DataMember(Order = 2)]
            [DefaultValue(0x00)]
            public uint Swing_X { get; set; }

            /// <summary>
            /// TIA gain of X
            /// Optional default value is 0
            /// </summary>
            [DataMember(Order = 3)]
            [DefaultValue(0x00)]
            public uint TIAGain_X { get; set; }

            /// <summary>
            /// Reference signal of X A
            /// Optional default value is 0
            /// </summary>
            [DataMember(Order = 4)]
            [DefaultValue(0x00)]
            public uint RefHeightA_X { get; set; }

            /// <summary>
            /// Reference signal of X B
            /// Optional default value is 0
            /// </summary>
            [DataMember(Order = 5)]
            [DefaultValue(0x00)]
            public uint RefHeightB_X { get; set; }

            /// <summary>
            /// Temperature variable A of X
            /// Optional default value is 0
            /// </summary>
            [DataMember(Order = 6)]
            [DefaultValue(0x00)]
            public uint TempVar_A { get; set; }

            /// <summary>
            /// Temperature variable B of X
            /// Optional default value is 0
            /// </summary>
            [DataMember(Order = 7)]
            [DefaultValue(0x00)]
            public uint TempVar_B { get; set; }

            /// <summary>
            /// Offset of Y
            /// Optional default value is 0
            /// </summary>
            [DataMember(Order = 8)]
            [DefaultValue(0x00)]
            public uint Offset_Y { get; set; }

            /// <summary>
            /// Swing of Y
            /// Optional default value is 0
            /// </summary>
            [DataMember(Order = 9)]
            [DefaultValue(0x00)]
            public uint Swing_Y { get; set; }

            /// <summary>
            /// TIA Gain of Y
            /// Optional default value is 0
            /// </summary>
            [DataMember(Order = 10)]
            [DefaultValue(0x00)]
            public uint TIAGain_Y { get; set; }

            /// <summary>
            /// Reference Signal of Y A
            /// Optional default value is 0
            /// </summary>
            [DataMember(Order = 11)]
            [DefaultValue(0x00)]
            public uint RefHeightA_Y { get; set; }

            /// <summary>
            /// Reference Signal of Y B
            /// Optional default value is 0
            /// </summary>
            [DataMember(Order = 12)]
            [DefaultValue(0x00)]
            public uint RefHeightB_Y { get; set; }

            /// <summary>
            /// Mean of the surface used for calibration
            /// Optional default value is 0
            /// </summary>
            [DataMember(Order = 13)]
            [DefaultValue(0x00)]
            public double Mean { get; set; }

            /// <summary>
            /// StdDev of the surface used for calibration
            /// Optional default value is 0
            /// </summary>
            [DataMember(Order = 14)]
            [DefaultValue(0x00)]
            public double StdDev { get; set; }

            /// <summary>
            /// Q-Value of the target used for calibration
            /// Optional default value is 0
            /// </summary>
            [DataMember(Order = 15)]
            [DefaultValue(0x00)]
            public double QValue { get; set; }

            /// <summary>
            /// Distance between the sensor and the surface of calibration.
            /// If the width of calibration and surface match
            /// this variable and liftoff needs to match.
            /// </summary>
            [DataMember(Order = 16)]
            [DefaultValue(0x00)]
            public uint SurfaceDist { get; set; }

            /// <summary>
            /// Constructor
            /// </summary>
            public ZentevikSensorData()
            {
                // Every field starts at zero, which is exactly the state that HasValue reports as
                // empty.
                this.Offset_X = 0x0;
                this.Swing_X = 0x0;
                this.TIAGain_X = 0x0;
                this.RefHeightA_X = 0x0;
                this.RefHeightB_X = 0x0;
                this.TempVar_A = 0x0;
                this.TempVar_B = 0x0;
                this.Offset_Y = 0x0;
                this.Swing_Y = 0x0;
                this.TIAGain_Y = 0x0;
                this.RefHeightA_Y = 0x0;
                this.RefHeightB_Y = 0x0;
                this.Mean = 0.0;
                this.StdDev = 0.0;
                this.QValue = 0.0;
                this.SurfaceDist = 0x0;
            }

            /// <summary>
            /// Method the check if the object holds any information
            /// </summary>
            public bool HasValue()
            {
                // The object counts as empty only when all sixteen fields are zero. A single
                // nonzero field, such as SurfaceDist = 1, makes HasValue true. The doubles are
                // compared with exact equality, so -0.0 counts as zero but NaN does not.
                if (this.Offset_X.Equals(0x00)
                    && this.Swing_X.Equals(0x00)
                    && this.TIAGain_X.Equals(0x00)
                    && this.RefHeightA_X.Equals(0x00)
                    && this.RefHeightB_X.Equals(0x00)
                    && this.TempVar_A.Equals(0x00)
                    && this.TempVar_B.Equals(0x00)
                    && this.Offset_Y.Equals(0x00)
                    && this.Swing_Y.Equals(0x00)
                    && this.TIAGain_Y.Equals(0x00)
                    && this.RefHeightA_Y.Equals(0x00)
                    && this.RefHeightB_Y.Equals(0x00)
                    && this.Mean.Equals(0.0)
                    && this.StdDev.Equals(0.0)
                    && this.QValue.Equals(0.0)
                    && this.SurfaceDist.Equals(0x00))
                {
                    return false;
                }
                return true;
            }

            /// <summary>
            /// Overriding GetHashCode method.
            /// </summary>
            /// <returns>Integer value related to the object.</returns>
            public override int GetHashCode()
            {
                int hashcode = 19;
                unchecked
                {
                    hashcode = (hashcode * 87) + this.Offset_X.GetHashCode();
                    hashcode = (hashcode * 87) + this.Swing_X.GetHashCode();
                    hashcode = (hashcode * 87) + this.TIAGain_X.GetHashCode();
                    hashcode = (hashcode * 87) + this.RefHeightA_X.GetHashCode();
                    hashcode = (hashcode * 87) + this.RefHeightB_X.GetHashCode();
                    hashcode = (hashcode * 87) + this.TempVar_A.GetHashCode();
                    hashcode = (hashcode * 87) + this.TempVar_B.GetHashCode();
                    hashcode = (hashcode * 87) + this.Offset_Y.GetHashCode();
                    hashcode = (hashcode * 87) + this.Swing_Y.GetHashCode();
                    hashcode = (hashcode * 87) + this.TIAGain_Y.GetHashCode();
                    hashcode = (hashcode * 87) + this.RefHeightA_Y.GetHashCode();
                    hashcode = (hashcode * 87) + this.RefHeightB_Y.GetHashCode();
                    // double.GetHashCode works from the bit pattern. This keeps it consistent with
                    // double.Equals, which Equals uses below.
                    hashcode = (hashcode * 87) + this.Mean.GetHashCode();
                    hashcode = (hashcode * 87) + this.StdDev.GetHashCode();
                    hashcode = (hashcode * 87) + this.QValue.GetHashCode();
                    hashcode = (hashcode * 87) + this.SurfaceDist.GetHashCode();
                }
                return hashcode;
            }

            /// <summary>
            /// Equals method to know if two sensor data are same
            /// </summary>
            /// <param name="obj"> object that needs to compared to this instance</param>
            /// <returns> True if they are same i.e. all values are same else false</returns>
            public override bool Equals(object obj)
            {
                ZentevikSensorData ObjSensorInfo = obj as ZentevikSensorData;
                if (ObjSensorInfo == null)
                {
                    return false;
                }
                return this.Equals(ObjSensorInfo);
            }

            /// <summary>
            /// Implementation of IEquatable inteface to compare two ZentevikSensorData 
            /// </summary>
            public bool Equals(ZentevikSensorData other)
            {
                if (other != null)
                {
                    // Each field is compared exactly, including the three doubles. Two
                    // calibrations whose Mean differs only by rounding are not equal.
                    if (this.Offset_X.Equals(other.Offset_X) &&
                        this.Swing_X.Equals(other.Swing_X) &&
                        this.TIAGain_X.Equals(other.TIAGain_X) &&
                        this.RefHeightA_X.Equals(other.RefHeightA_X) &&
                        this.RefHeightB_X.Equals(other.RefHeightB_X) &&
                        this.TempVar_A.Equals(other.TempVar_A) &&
                        this.TempVar_B.Equals(other.TempVar_B) &&
                        this.Offset_Y.Equals(other.Offset_Y) &&
                        this.Swing_Y.Equals(other.Swing_Y) &&
                        this.TIAGain_Y.Equals(other.TIAGain_Y) &&
                        this.RefHeightA_Y.Equals(other.RefHeightA_Y) &&
                        this.RefHeightB_Y.Equals(other.RefHeightB_Y) &&
                        this.Mean.Equals(other.Mean) &&
                        this.StdDev.Equals(other.StdDev) &&
                        this.QValue.Equals(other.QValue) &&
                        this.SurfaceDist.Equals(other.SurfaceDist))
                    {
                        return true;
                    }
                }
                return false;
            }

            /// <summary>
            /// ToString implementation
            /// </summary>
            public override string ToString()
            {
                // The doubles are formatted with the current culture, so the decimal separator in
                // this text changes with locale settings.
                return "Offset_X: " + this.Offset_X + Environment.NewLine +
                "Swing_X: " + this.Swing_X + Environment.NewLine +
                "TIAGain_X: " + this.TIAGain_X + Environment.NewLine +
                "RefHeightA_X: " + this.RefHeightA_X + Environment.NewLine +
                "RefHeightB_X: " + this.RefHeightB_X + Environment.NewLine +
                "TempVar_A: " + this.TempVar_A + Environment.NewLine +
                "TempVar_B: " + this.TempVar_B + Environment.NewLine +
                "Offset_Y: " + this.Offset_Y + Environment.NewLine +
                "Swing_Y: " + this.Swing_Y + Environment.NewLine +
                "TIAGain_Y: " + this.TIAGain_Y + Environment.NewLine +
                "RefHeightA_Y: " + this.RefHeightA_Y + Environment.NewLine +
                "RefHeightB_Y: " + this.RefHeightB_Y + Environment.NewLine +
                "Mean: " + this.Mean + Environment.NewLine +
                "StdDev: " + this.StdDev + Environment.NewLine +
                "QValue: " + this.QValue + Environment.NewLine +
                "SurfaceDist: " + this.SurfaceDist;
            }
        }
    }
}
