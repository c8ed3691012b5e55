/*
 * Represents the keymappings feature of a profile: a fixed feature name and id, the owning
 * Profile, a list of Keymapping entries and an active keymap id. The default constructor writes
 * the constants into a new Feature and starts with an empty Profile and list, while the copy
 * constructor shares the other instance's Feature, Profile and list. Device reads and writes
 * through Profile, so Profile must be set first. Equality and hashing use Feature, Profile and
 * ActiveKeymapId but not KeymapList.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

using Contract.Common;
using Contract.MappingsLib;

namespace Contract.KeymappingsLib
{
    [Serializable()]
    [DataContract]
    public class Keymappings : IFeature, IEquatable<Keymappings>, ICloneable
    {
        /// <summary>
        /// Each default-constructed instance writes these two values into its Feature.
        /// </summary>
        public static readonly String _name = "Keymappings";
        public static readonly Guid _id = Guid.Parse("E5F806ED-5E23-48CC-B924-2D7239C5EBEF");

        /// <summary>
        /// Assigned only in the constructors; the Feature property exposes it without a setter,
        /// though the object itself can still be changed through it.
        /// </summary>
        readonly Feature _feature;

        #region Constructors
        public Keymappings()
        {
            _feature = new Feature();
            Feature.Name = _name;
            Feature.Id = _id;

            Profile = new Profile();
            ActiveKeymapId = Guid.Empty;
            KeymapList = new List<Keymapping>();
        }

        Object ICloneable.Clone()
        {
            // Call Default Clone
            return Clone();
        }

        public Keymappings Clone()
        {
            // Copy via Serialization
            return this.Copy();
        }

        /// <summary>
        /// Shallow copy: the Feature, Profile and KeymapList objects are shared with other, so
        /// changes through one instance show in the other; other must not be null.
        /// </summary>
        public Keymappings(Keymappings other)
        {
            _feature = other.Feature;
            Profile = other.Profile;
            ActiveKeymapId = other.ActiveKeymapId;
            KeymapList = other.KeymapList;
        }
        #endregion

        // Children
        [DataMember(Order = 1)]
        [XmlIgnore]
        public Profile Profile { get; set; }

        /// <summary>
        /// Profile above is a DataMember but XmlIgnore, so it goes through data-contract
        /// serialization only; KeymapList is required there.
        /// </summary>
        [DataMember(Order = 2, IsRequired = true)]
        public List<Keymapping> KeymapList { get; set; }

        [DataMember(Order = 3)]
        public Guid ActiveKeymapId { get; set; }
        public bool ShouldSerializeKeymapId()
        {
            return !ActiveKeymapId.Equals(Guid.Empty);
        }

        /// <summary>
        /// Pass-through to Profile.Device; with a null Profile both get and set throw
        /// NullReferenceException.
        /// </summary>
        [XmlIgnore]
        public Device Device { get { return Profile.Device; } set { Profile.Device = value; } }

        [XmlIgnore]
        public Feature Feature { get { return _feature; } }

        public override int GetHashCode()
        {
            unchecked
            {
                // Same 19 and 87 scheme as Keymapping; KeymapList is left out here and in Equals,
                // so instances differing only in their keymaps are equal and hash alike.
                Int32 hash = 19;

                hash = hash * 87 + Feature.GetHashCode();
                hash = hash * 87 + Profile.GetHashCode();
                hash = hash * 87 + ActiveKeymapId.GetHashCode();
                return hash;
            }
        }

        public override bool Equals(Object obj)
        {
            // Can't Compare different types
            Keymappings other = obj as Keymappings;
            if (other == null)
                return false;
            return Equals(other); // use the IEquatable function
        }
        #region IEquatable Members
        public bool Equals(Keymappings other)
        {
            return other != null &&
                   Feature.Equals(other.Feature) &&
                   Profile.Equals(other.Profile) &&
                   ActiveKeymapId.Equals(other.ActiveKeymapId);
        }
        #endregion

        public override String ToString()
        {
            // Each Keymapping adds its own multi-line block from Keymapping.ToString; string
            // concatenation prints a null Feature or Profile as empty text.
            var keymap_list = String.Join(Environment.NewLine, this.KeymapList);
            return "" + this.Feature + Environment.NewLine +
                   "" + this.Profile + Environment.NewLine +
                   "Keymap List: " + Environment.NewLine + keymap_list + Environment.NewLine +
                   "Active Keymap Id: " + this.ActiveKeymapId;
        }
    }

}
