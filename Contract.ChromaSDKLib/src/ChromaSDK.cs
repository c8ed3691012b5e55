/*
 * Holds a serializable feature record with one global switch and a list of per-application
 * settings, plus the application record and its type enum. ChromaSDK wraps a GenericFeature, and
 * its parameterless constructor stamps that feature with a fixed name and id. Both classes compare
 * by value over all their data members, including list contents in order. Their hash codes fold
 * each field into a running total, multiplying by 87 at each step. Clone hands off to the Copy
 * extension, while the copy constructors put list contents into new List instances.
 */
using Contract.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Contract.ChromaSDKLib
{
    [Serializable]
    [DataContract]
    public class ChromaSDK : IFeature, IEquatable<ChromaSDK>, ICloneable
    {
        [DataMember(Order = 1)]
        [XmlIgnore]
        public GenericFeature GenericFeature
        { get; set; }
        /// <summary>
        /// Device reads and writes through GenericFeature, so it throws if GenericFeature is null.
        /// It has no DataMember, so data contract serialization leaves it out.
        /// </summary>
        public Device Device
        {
            get { return GenericFeature.Device; }
            set { GenericFeature.Device = value; }
        }
        public Feature Feature
        {
            get { return GenericFeature.Feature; }
        }

        /// <summary>
        /// DefaultValue is only metadata for serializers and designers; the constructor is what
        /// actually sets false.
        /// </summary>
        [DataMember(Order = 2)]
        [DefaultValue(false)]
        public bool GlobalEnabled
        { get; set; }

        [DataMember(Order = 3, IsRequired = true)]
        public List<ChromaApplication> ChromaApplications
        { get; set; }

        /// <summary>
        /// Every instance built by the parameterless constructor gets this name and id on its
        /// Feature.
        /// </summary>
        public static readonly String _name = "ChromaSDK";
        public static readonly Guid _id = Guid.Parse("A7CAD00A-F7D8-45A8-B2A6-84A1EDEB03B8");

        public ChromaSDK()
        {
            GenericFeature = new GenericFeature();
            GenericFeature.Feature.Name = _name;
            GenericFeature.Feature.Id = _id;
            GlobalEnabled = false;
            ChromaApplications = new List<ChromaApplication>();
        }

        object ICloneable.Clone()
        {
            return Clone();
        }
        public ChromaSDK Clone()
        {
            return this.Copy();
        }
        /// <summary>
        /// This copy reuses the same GenericFeature instance, so setting Device on the copy also
        /// changes the source. The list is new, but it holds the same ChromaApplication objects.
        /// </summary>
        public ChromaSDK(ChromaSDK other)
        {
            GenericFeature = other.GenericFeature;
            GlobalEnabled = other.GlobalEnabled;
            ChromaApplications = new List<ChromaApplication>(other.ChromaApplications);
        }

        public override Int32 GetHashCode()
        {
            // Starting from 19*87 = 1653, with an empty application list the result is ((1653 + g)
            // * 87 + b) * 87 + 19, since Aggregate returns its seed 19. Overflow wraps because of
            // unchecked. The order of applications affects the hash, which matches the ordered
            // SequenceEqual in Equals.
            return unchecked((((19 * 87) + GenericFeature.GetHashCode()) * 87 + GlobalEnabled.GetHashCode()) * 87 + ChromaApplications.Aggregate(19, (h, a) => unchecked(h * 87 + a.GetHashCode())));
        }
        public override Boolean Equals(Object obj)
        {
            var other = obj as ChromaSDK;
            if (other == null)
                return false;

            return Equals(other);
        }
        public Boolean Equals(ChromaSDK other)
        {
            // SequenceEqual compares the applications pairwise with ChromaApplication.Equals, so
            // the same items in a different order count as unequal. It throws if either list is
            // null.
            return other != null && GenericFeature.Equals(other.GenericFeature) && GlobalEnabled.Equals(other.GlobalEnabled) && ChromaApplications.SequenceEqual(other.ChromaApplications);
        }
        public override string ToString()
        {
            // Each application's own ToString runs to several lines, so the applications appear as
            // stacked blocks.
            var allApps = String.Join(Environment.NewLine, ChromaApplications);
            return GenericFeature + Environment.NewLine +
                "Global Enabled:" + GlobalEnabled.ToString() + Environment.NewLine +
                "Chroma Applications: " + allApps;
        }
    }
    [Serializable]
    [DataContract]
    public class ChromaApplication : IEquatable<ChromaApplication>, ICloneable
    {
        [DataMember(Order = 1)]
        [DefaultValue("")]
        public string Id
        { get; set; }

        [DataMember(Order = 2)]
        [DefaultValue(false)]
        public bool Enabled
        { get; set; }

        [DataMember(Order = 3)]
        [DefaultValue("")]
        public string ExePath
        { get; set; }

        [DataMember(Order = 4)]
        [DefaultValue("")]
        public string Title
        { get; set; }

        [DataMember(Order = 5)]
        [DefaultValue("")]
        public string Description
        { get; set; }

        [DataMember(Order = 6)]
        [DefaultValue("")]
        public string Developer
        { get; set; }

        [DataMember(Order = 7)]
        [DefaultValue("")]
        public string WebSite
        { get; set; }

        [DataMember(Order = 8)]
        [DefaultValue(ApplicationType.Invalid)]
        public ApplicationType AppType
        { get; set; }

        [DataMember(Order = 9, IsRequired = true)]
        public List<int> SupportedDeviceTypes
        { get; set; }

        /// <summary>
        /// Equals and GetHashCode call methods on every string here, so they need these to be
        /// non-null. The empty strings satisfy that for objects built this way.
        /// </summary>
        public ChromaApplication()
        {
            Id = string.Empty;
            Enabled = false;
            ExePath = string.Empty;
            Title = string.Empty;
            Description = string.Empty;
            Developer = string.Empty;
            WebSite = string.Empty;
            AppType = ApplicationType.Invalid;
            SupportedDeviceTypes = new List<int>();
        }

        object ICloneable.Clone()
        {
            return Clone();
        }
        public ChromaApplication Clone()
        {
            return this.Copy();
        }
        public ChromaApplication(ChromaApplication other)
        {
            Id = other.Id;
            Enabled = other.Enabled;
            ExePath = other.ExePath;
            Title = other.Title;
            Description = other.Description;
            Developer = other.Developer;
            WebSite = other.WebSite;
            AppType = other.AppType;
            SupportedDeviceTypes = new List<int>(other.SupportedDeviceTypes);
        }

        public override Int32 GetHashCode()
        {
            // Device types are folded in as raw ints from seed 19. For example, [1, 2] gives
            // 19*87+1 = 1654, then 1654*87+2 = 143900, and an empty list gives 19.
            return unchecked((((((((((19 * 87) + Id.GetHashCode()) * 87 + Enabled.GetHashCode()) * 87 + ExePath.GetHashCode()) * 87 + Title.GetHashCode()) * 87 + Description.GetHashCode()) * 87 + Developer.GetHashCode()) * 87 + WebSite.GetHashCode()) * 87 + AppType.GetHashCode()) * 87 + SupportedDeviceTypes.Aggregate(19, (h, d) => unchecked(h * 87 + d)));
        }
        public override Boolean Equals(Object obj)
        {
            var other = obj as ChromaApplication;
            if (other == null)
                return false;

            return Equals(other);
        }
        public Boolean Equals(ChromaApplication other)
        {
            // string.Equals here is ordinal and case-sensitive, so ExePath values that differ only
            // in letter case are unequal.
            return other != null && Id.Equals(other.Id) && Enabled.Equals(other.Enabled) && ExePath.Equals(other.ExePath) && Title.Equals(other.Title) &&
                Description.Equals(other.Description) && Developer.Equals(other.Developer) && WebSite.Equals(other.WebSite) && AppType.Equals(other.AppType) &&
                SupportedDeviceTypes.SequenceEqual(other.SupportedDeviceTypes);
        }
        public override string ToString()
        {
            // Each supported device type goes on its own line, written as its plain integer value.
            var allDevices = String.Join(Environment.NewLine, SupportedDeviceTypes.ToArray());
            return "Id :" + Id + Environment.NewLine +
            "Enabled: " + Enabled.ToString() + Environment.NewLine +
            "ExePath: " + ExePath + Environment.NewLine +
            "Title: " + Title + Environment.NewLine +
            "Description: " + Description + Environment.NewLine +
            "Developer: " + Developer + Environment.NewLine +
            "WebSite: " + WebSite + Environment.NewLine +
            "AppType: " + AppType + Environment.NewLine +
            "Devices: " + allDevices;
        }
    }

    /// <summary>
    /// Invalid is 0, so it is the value an ApplicationType field has when nothing has been set, and
    /// it matches the constructor default.
    /// </summary>
    [DataContractAttribute()]
    public enum ApplicationType
    {
        [EnumMemberAttribute()]
        Invalid = 0,
        [EnumMemberAttribute()]
        Application = 1,
        [EnumMemberAttribute()]
        Game = 2
    }
}
