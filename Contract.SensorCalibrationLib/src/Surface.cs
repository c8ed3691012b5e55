/*
 * Serializable record for one surface: an enum SurfaceID, a name, a Guid id, a calibrated flag and
 * a calibration date kept as a plain string. The id alone decides HasValue and whether it is
 * written to XML. Equality and hashing use all five members, so two records with the same id but
 * different names are unequal.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Contract.Common;
using Contract.SensorCalibrationLib;

namespace Contract.SensorCalibrationLib
{
    [Serializable]
    [DataContract]
    public class Surface : IEquatable<Surface>, ICloneable
    {
        /// <summary>
        /// DefaultValue lets XmlSerializer omit members that still hold these values (Invalid,
        /// empty string, false). The constructor sets the same values, so round trips keep them.
        /// </summary>
        [DataMember(Order = 1)]
        [DefaultValue(SurfaceID.Invalid)]
        public SurfaceID SurfaceID { get; set; }

        [DataMember(Order = 2)]
        [DefaultValue("")]
        public string Name { get; set; }

        [DataMember(Order = 3)]
        public Guid Id { get; set; }
        /// <summary>
        /// XmlSerializer leaves the Id out while it is Guid.Empty.
        /// </summary>
        public bool ShouldSerializeId() { return !Id.Equals(Guid.Empty); }

        [DataMember(Order = 4)]
        [DefaultValue(false)]
        public bool IsCalibrated { get; set; }

        /// <summary>
        /// The date is stored and compared as text; nothing here parses it or checks it as a date.
        /// </summary>
        [DataMember(Order = 5)]
        [DefaultValue("")]
        public string CalibrationDate { get; set; }

        public Surface()
        {
            SurfaceID = SurfaceID.Invalid;
            Name = string.Empty;
            Id = Guid.Empty;
            IsCalibrated = false;
            CalibrationDate = string.Empty;
        }

        /// <summary>
        /// Clone
        /// </summary>
        object ICloneable.Clone()
        {
            return Clone();
        }

        /// <summary>
        /// Clone
        /// </summary>
        public Surface Clone()
        {
            return this.Copy();
        }

        /// <summary>
        /// Check if object has a valid value
        /// </summary>
        public bool HasValue()
        {
            // A new Surface() reports false until an Id is assigned; SurfaceID, Name and
            // IsCalibrated do not affect the result.
            return !Id.Equals(Guid.Empty);
        }

        /// <summary>
        /// Copy Constructor
        /// </summary>
        public Surface(Surface other)
        {
            // All members are value types or immutable strings, so the new object shares no
            // mutable state with the source.
            SurfaceID = other.SurfaceID;
            Name = other.Name;
            Id = other.Id;
            IsCalibrated = other.IsCalibrated;
            CalibrationDate = other.CalibrationDate;
        }

        /// <summary>
        /// Hash Code
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = 19;
                // This uses the same 19/87 folding as SensorCalibration, in member order, with
                // overflow wrapping.
                hashCode = hashCode * 87 + SurfaceID.GetHashCode();
                hashCode = hashCode * 87 + Name.GetHashCode();
                hashCode = hashCode * 87 + Id.GetHashCode();
                hashCode = hashCode * 87 + IsCalibrated.GetHashCode();
                hashCode = hashCode * 87 + CalibrationDate.GetHashCode();
                return hashCode;
            }
        }

        /// <summary>
        /// Equals
        /// </summary>
        public override bool Equals(object obj)
        {
            Surface other = obj as Surface;

            if (other == null)
                return false;

            return Equals(other);
        }

        /// <summary>
        /// Equals
        /// </summary>
        public bool Equals(Surface other)
        {
            if (other != null)
            {
                // Name and CalibrationDate use ordinal, case-sensitive string equality, so "Desk"
                // and "desk" differ.
                if (SurfaceID.Equals(other.SurfaceID) &&
                    Name.Equals(other.Name) &&
                    Id.Equals(other.Id) &&
                    IsCalibrated.Equals(other.IsCalibrated) &&
                    CalibrationDate.Equals(other.CalibrationDate))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// To String
        /// </summary>
        public override string ToString()
        {
            return "SurfaceId:" + SurfaceID + Environment.NewLine +
                   "Name: " + Name + Environment.NewLine +
                   "Id: " + Id + Environment.NewLine +
                   "IsCalibrated: " + IsCalibrated + Environment.NewLine +
                   "Calibration Date: " + CalibrationDate;
        }
    }
}
