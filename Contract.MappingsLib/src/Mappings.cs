/*
 * Groups a list of Mapping entries with the Profile they belong to and a Feature record. The
 * parameterless constructor fills that Feature's name and Guid from the static _name and _id.
 * Device reads and writes through Profile, so Profile must be non-null. Profile and MappingList
 * are both data members, but XmlIgnore keeps Profile out of XmlSerializer output.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Contract.Common;

namespace Contract.MappingsLib
{
    [DataContract]
    [Serializable]
    public class Mappings: IFeature, IEquatable<Mappings>, ICloneable
    {
        // Public properties

        [DataMember(Order = 1)]
        [XmlIgnore]
        public Profile Profile { get; set; }

        /// <summary>
        /// IsRequired makes data contract deserialization fail when the list element is missing.
        /// </summary>
        [DataMember(Order = 2, IsRequired = true)]
        public List<Mapping> MappingList { get; set; }

        // Constructors

        public Mappings()
        {
            _feature = new Feature();
            Feature.Name = _name;
            Feature.Id = _id;
            Profile = new Profile();
            MappingList = new List<Mapping>();
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        public Mappings Clone()
        {
            return this.Copy();
        }

        /// <summary>
        /// Copies references only: the new instance shares the same Feature, Profile and list, so
        /// changes made through either object show in both.
        /// </summary>
        public Mappings(Mappings other)
        {
            _feature = other.Feature;
            Profile = other.Profile;
            MappingList = other.MappingList;
        }

        // Public Overrides

        [XmlIgnore]
        public Device Device
        {
            get { return Profile.Device; }
            set { Profile.Device = value; }
        }

        [XmlIgnore]
        public Feature Feature
        {
            get { return _feature; }
        }

        public override Int32 GetHashCode()
        {
            unchecked
            {
                // MappingList is left out, matching Equals, which does not compare it.
                return (((19 * 87) + _feature.GetHashCode()) * 87 + Profile.GetHashCode());
            }
        }

        public override bool Equals(Object obj)
        {
            return Equals(obj as Mappings);
        }

        public bool Equals(Mappings other)
        {
            // A null other short-circuits to false before Feature or Profile is touched.
            return 
                other != null &&
                Feature.Equals(other.Feature) &&
                Profile.Equals(other.Profile);
        }

        public override String ToString()
        {
            // String.Join calls ToString on each Mapping and puts each on its own line; an empty
            // list leaves the section blank.
            String mappings = String.Join(Environment.NewLine, MappingList);
            return Feature + Environment.NewLine + Profile + Environment.NewLine + "Mapping List: " + Environment.NewLine + mappings;
        }

        // Private members

        private readonly Feature _feature;
        public static readonly String _name = "Mappings";
        /// <summary>
        /// Each instance built by the parameterless constructor gets this same Guid as its Feature
        /// Id.
        /// </summary>
        public static readonly Guid _id = Guid.Parse("762555EB-82F2-4FA6-9741-E009D579F188");
    }
}
