/*
 * Describes a DPIStages feature: a list of DPIStage entries (X, Y, Independent and Active per
 * stage) plus an Active integer, tied to a Profile and to a Feature identity set from the static
 * name and id. Both classes are data contracts whose member order is fixed by DataMember Order.
 * Each defines structural equality with a matching hash code, so a copy can be compared with the
 * original to detect changes. Clone on each class delegates to a Copy extension, while the copy
 * constructors assign fields directly.
 */
namespace Contract.DPIStagesLib
{
    using System;
    using System.ComponentModel;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    using System.Linq;
    using Contract.Common;

    [Serializable]
    [DataContract]
    public class DPIStages :
        IFeature,
        IEquatable<DPIStages>,
        ICloneable
    {
        /// <summary>
        /// The parameterless constructor writes this name and id into each new Feature, so every
        /// DPIStages built that way carries the same identity.
        /// </summary>
        public static readonly string _name = "DPIStages";
        public static readonly Guid _id = Guid.Parse("25F22AB7-9BE1-4B4C-8002-F619B7B7B949");

        /// <summary>
        /// XmlIgnore means XmlSerializer skips this member, while DataContract serialization still
        /// includes it.
        /// </summary>
        [DataMember(Order = 1)]
        [XmlIgnore]
        public Profile Profile { get; set; }

        [DataMember(Order = 2, IsRequired = true)]
        public List<DPIStage> Stages { get; set; }

        /// <summary>
        /// The constructor sets -1, so a new object matches this DefaultValue attribute.
        /// </summary>
        [DataMember(Order = 3)]
        [DefaultValue(-1)]
        public int Active { get; set; }

        private readonly Feature _feature;

        public DPIStages()
        {
            _feature = new Feature();
            Feature.Name = _name;
            Feature.Id = _id;
            Profile = new Profile();
            Stages = new List<DPIStage>();
            Active = -1;
        }

        object ICloneable.Clone() { return this.Clone(); }
        public DPIStages Clone()
        {
            return this.Copy();
        }

        /// <summary>
        /// Copies references, not contents: the new object shares the Feature, Profile and Stages
        /// list with other, so a stage added to one list shows in both. A null other throws
        /// NullReferenceException.
        /// </summary>
        public DPIStages(DPIStages other)
        {
            _feature = other.Feature;
            Profile = other.Profile;
            Stages = other.Stages;
            Active = other.Active;
        }

        /// <summary>
        /// Reads and writes through Profile, so Profile must be non-null whenever this is used.
        /// </summary>
        [XmlIgnore]
        public Device Device
        {
            get { return Profile.Device; }
            set { Profile.Device = value; }
        }

        public Feature Feature { get { return _feature; } }

        /// <summary>
        /// Hashes the same four members that Equals compares, so equal objects hash alike. Stages
        /// are folded in list order with seed 19 and factor 31, a null stage adding 0, so
        /// reordering the stages changes the hash. Unchecked lets the products wrap instead of
        /// throwing.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                int hash = 19;
                hash = hash * 87 + Feature.GetHashCode();
                hash = hash * 87 + Profile.GetHashCode();
                hash = hash * 87 + Stages.Aggregate(19, (h, stage) => unchecked(h * 31 + (stage == null ? 0 : stage.GetHashCode())));
                hash = hash * 87 + Active.GetHashCode();
                return hash;
            }
        }

        #region Object identification

        public override bool Equals(object obj)
        {
            DPIStages other = obj as DPIStages;

            if (other == null) return false;
            return Equals(other);
        }

        #endregion

        #region IEquatable implementation

        /// <summary>
        /// Checks if object is structurally equivalent.
        /// Useful for checking if object is unchanged.
        /// </summary>
        public bool Equals(DPIStages other)
        {
            // SequenceEqual compares the stages pairwise in order using DPIStage.Equals, so the
            // same stages in a different order are not equal.
            if(other != null
                && Feature.Equals(other.Feature)
                && Profile.Equals(other.Profile)
                && Stages.SequenceEqual(other.Stages)
                && Active.Equals(other.Active))
            {
                return true;
            }

            return false;
        }

        #endregion

        public override string ToString()
        {
            // Each stage's ToString already spans four lines, so consecutive stages are separated
            // only by a newline.
            string stages = string.Join<DPIStage>(Environment.NewLine, Stages.ToArray());

            string s = Feature
                + Environment.NewLine
                + Profile
                + Environment.NewLine
                + "Stages: "
                + Environment.NewLine
                + stages
                + Environment.NewLine
                + "Active: "
                + Active;
            return s;
        }
    }

    [Serializable]
    [DataContract]
    public class DPIStage :
        IEquatable<DPIStage>,
        ICloneable
    {
        [DataMember(Order = 1)]
        [DefaultValue(0)]
        public UInt32 X { get; set; }

        [DataMember(Order = 2)]
        [DefaultValue(0)]
        public UInt32 Y { get; set; }

        [DataMember(Order = 3)]
        [DefaultValue(false)]
        public bool Independent { get; set; }

        [DataMember(Order = 4)]
        [DefaultValue(true)]
        public bool Active { get; set; }

        /// <summary>
        /// These values match the DefaultValue attributes: zero X and Y, not Independent, and
        /// Active true.
        /// </summary>
        public DPIStage()
        {
            X = 0;
            Y = 0;
            Independent = false;
            Active = true;
        }

        object ICloneable.Clone() { return this.Clone(); }
        public DPIStage Clone()
        {
            return this.Copy();
        }

        public DPIStage(DPIStage other)
        {
            X = other.X;
            Y = other.Y;
            Independent = other.Independent;
            Active = other.Active;
        }

        /// <summary>
        /// Example: X=1, Y=0, Independent false, Active true gives 19*87+1=1654, then
        /// 1654*87=143898, then 143898*87=12519126, then 12519126*87+1=1089163963, since false
        /// hashes to 0 and true to 1.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                int hash = 19;
                hash = hash * 87 + X.GetHashCode();
                hash = hash * 87 + Y.GetHashCode();
                hash = hash * 87 + Independent.GetHashCode();
                hash = hash * 87 + Active.GetHashCode();
                return hash;
            }
        }

        #region Object identification

        public override bool Equals(object obj)
        {
            DPIStage other = obj as DPIStage;

            if (other == null) return false;
            return Equals(other);
        }

        #endregion

        #region IEquatable implementation

        /// <summary>
        /// Compares the same four members that GetHashCode uses, and returns false for null.
        /// </summary>
        public bool Equals(DPIStage other)
        {
            if (other != null)
            {
                if (X.Equals(other.X))
                {
                    if (Y.Equals(other.Y))
                    {
                        if (Independent.Equals(other.Independent))
                        {
                            if (Active.Equals(other.Active))
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        #endregion

        public override string ToString()
        {
            string s = "X: " + X
                + Environment.NewLine
                + "Y: " + Y
                + Environment.NewLine
                + "Independent: " + Independent.ToString()
                + Environment.NewLine
                + "Active: " + Active.ToString();
            return s;
        }
    }
}
