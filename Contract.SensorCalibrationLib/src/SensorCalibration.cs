/*
 * Data-contract record for one feature instance: a GenericFeature identity, a State and LiftOff
 * value, a list of SurfaceID values, a list of Surface records and the Guid of the active surface.
 * The default constructor stamps the fixed feature name and id into GenericFeature.Feature. Device
 * and Feature simply read through to GenericFeature. Equals and GetHashCode compare both lists
 * element by element and in order, so a reordered list makes two objects unequal.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Contract.Common;
using Contract.SensorCalibrationLib;

namespace Contract.SensorCalibrationLib
{

    /// <summary>
    /// GenericFeature and Device are marked XmlIgnore, so XmlSerializer output holds only the
    /// remaining members, while DataContractSerializer writes members in their Order numbers.
    /// </summary>
    [Serializable]
    [DataContract]
    public class SensorCalibration : IFeature, IEquatable<SensorCalibration>, ICloneable
    {
        /// <summary>
        /// Feature Information
        /// </summary>
        [DataMember(Order = 1)]
        [XmlIgnore]
        public GenericFeature GenericFeature { get; set; }

        /// <summary>
        /// Only the default constructor sets this name and id; the copy constructor takes whatever
        /// identity the source carries.
        /// </summary>
        public static readonly string _name = @"SensorCalibration";
        public static readonly Guid _id = Guid.Parse(@"0C795E2A-FAE0-4AC3-BDB1-F4A05CB92131");

        [DataMember(Order = 2)]
        [DefaultValue(0)]
        public uint State { get; set; }

        /// <summary>
        /// IsRequired makes DataContractSerializer reject input that lacks this element, and the
        /// same holds for Surfaces.
        /// </summary>
        [DataMember(Order = 3, IsRequired = true)]
        public List<SurfaceID> IxtelinSurfaces { get; set; }

        [DataMember(Order = 4, IsRequired = true)]
        public List<Surface> Surfaces { get; set; }

        [DataMember(Order = 5)]
        public Guid ActiveSurfaceGuid { get; set; }
        /// <summary>
        /// XmlSerializer calls this method by name and leaves the element out while the Guid is
        /// empty, which is the value the default constructor sets.
        /// </summary>
        public bool ShouldSerializeActiveSurfaceGuid() { return !ActiveSurfaceGuid.Equals(Guid.Empty); }

        [DataMember(Order = 6)]
        [DefaultValue(0)]
        public uint LiftOff { get; set; }

        /// <summary>
        /// DataContractSerializer builds objects without running constructors, so these defaults
        /// reach only objects made in code or by XmlSerializer; a contract-deserialized object gets
        /// its lists only from the required elements.
        /// </summary>
        public SensorCalibration()
        {
            GenericFeature = new GenericFeature();
            GenericFeature.Feature.Name = _name;
            GenericFeature.Feature.Id = _id;
            State = 0;
            IxtelinSurfaces = new List<SurfaceID>();
            Surfaces = new List<Surface>();
            ActiveSurfaceGuid = Guid.Empty;
            LiftOff = 0;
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
        public SensorCalibration Clone()
        {
            return this.Copy();
        }

        /// <summary>
        /// Copy Constructor
        /// </summary>
        public SensorCalibration(SensorCalibration other)
        {
            // Only references are assigned here: the two List instances are shared with the
            // source, so adding to a list on one object shows on the other.
            GenericFeature = other.GenericFeature;
            State = other.State;
            IxtelinSurfaces = other.IxtelinSurfaces;
            Surfaces = other.Surfaces;
            ActiveSurfaceGuid = other.ActiveSurfaceGuid;
            LiftOff = other.LiftOff;
        }

        /// <summary>
        /// Device Information
        /// </summary>
        [XmlIgnore]
        public Device Device
        {
            get { return GenericFeature.Device; }
            set { GenericFeature.Device = value; }
        }

        /// <summary>
        /// Feature Information
        /// </summary>
        public Feature Feature
        {
            get { return GenericFeature.Feature; }
        }

        /// <summary>
        /// Hash Code
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                // Each field folds in as hash = hash * 87 + fieldHash, and unchecked lets overflow
                // wrap. An empty list aggregates to its seed 19, and a list [a, b] gives (19 * 87
                // + h(a)) * 87 + h(b), so order changes the hash.
                var hashCode = 19;
                // The two lists hash by their elements, so equal objects holding different list
                // instances hash alike.
                hashCode = hashCode * 87 + GenericFeature.GetHashCode();
                hashCode = hashCode * 87 + State.GetHashCode();
                hashCode = hashCode * 87 + IxtelinSurfaces.Aggregate(19, (h, s) => h * 87 + EqualityComparer<SurfaceID>.Default.GetHashCode(s));
                hashCode = hashCode * 87 + Surfaces.Aggregate(19, (h, s) => h * 87 + EqualityComparer<Surface>.Default.GetHashCode(s));
                hashCode = hashCode * 87 + ActiveSurfaceGuid.GetHashCode();
                hashCode = hashCode * 87 + LiftOff.GetHashCode();
                return hashCode;
            }
        }

        /// <summary>
        /// Equals
        /// </summary>
        public override bool Equals(object obj)
        {
            // Any argument that is not a SensorCalibration, null included, yields false before the
            // typed overload runs.
            SensorCalibration other = obj as SensorCalibration;

            if (other == null)
                return false;

            return Equals(other);
        }

        /// <summary>
        /// Equals
        /// </summary>
        public bool Equals(SensorCalibration other)
        {
            if (other != null)
            {
                // Both surface lists are compared element by element.
                if (GenericFeature.Equals(other.GenericFeature) &&
                    State.Equals(other.State) &&
                    IxtelinSurfaces.SequenceEqual(other.IxtelinSurfaces) &&
                    Surfaces.SequenceEqual(other.Surfaces) &&
                    ActiveSurfaceGuid.Equals(other.ActiveSurfaceGuid) &&
                    LiftOff.Equals(other.LiftOff))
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
            // Each supported surface ID goes on its own line, and so does each Surface's
            // multi-line ToString output, under its heading.
            string surfaceList = String.Join(Environment.NewLine, IxtelinSurfaces.ToArray());
            string sensorList = String.Join(Environment.NewLine, Surfaces);
            return GenericFeature + Environment.NewLine +
                   "State:" + State + Environment.NewLine +
                   "Supported Ixtelin Sufaces: " + Environment.NewLine + surfaceList + Environment.NewLine +
                   "User Configured Surfaces: " + Environment.NewLine + sensorList + Environment.NewLine +
                   "Active Surface GUID: " + ActiveSurfaceGuid + Environment.NewLine +
                   "Lift Off: " + LiftOff;
        }
    }
}
