/*
 * Describes a profile and macro import or export for one Device, with ordered lists of profile and
 * macro GUIDs and a file path, marked for data-contract serialization. Equality compares every
 * member, the lists in order and the path as an ordinal string. The hash uses only the list
 * counts, which stays consistent with Equals because equal lists always have equal counts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Runtime.Serialization;
using Contract.Common;

namespace Contract.ImportExport
{
    [Serializable]
    [DataContract]
    public class S3ImportExportItems : IEquatable<S3ImportExportItems>, ICloneable
    {
        [DataMember(Order = 1)]
        public Device Device { get; set; }

        [DataMember(Order = 2, IsRequired = true)]
        public List<Guid> ProfileIds { get; set; }

        [DataMember(Order = 3, IsRequired = true)]
        public List<Guid> MacroIds { get; set; }

        /// <summary>
        /// DefaultValue is metadata only and assigns nothing, so the constructor sets the empty
        /// string itself.
        /// </summary>
        [DefaultValue("")]
        [DataMember(Order = 4)]
        public string FilePath { get; set; }

        #region Constructors
        public S3ImportExportItems()
        {
            Device = new Device();
            ProfileIds = new List<Guid>();
            MacroIds = new List<Guid>();
            FilePath = string.Empty;
        }
        #endregion

        #region Clone
        object ICloneable.Clone()
        {
            return Clone();
        }

        public S3ImportExportItems Clone()
        {
            return this.Copy();
        }
        #endregion

        /// <summary>
        /// Copies references, so both instances share the same ProfileIds and MacroIds lists.
        /// </summary>
        public S3ImportExportItems(S3ImportExportItems other)
        {
            Device = other.Device;
            ProfileIds = other.ProfileIds;
            MacroIds = other.MacroIds;
            FilePath = other.FilePath;
        }

        public override int GetHashCode()
        {
            int hash = 19;
            hash = hash * 87 + Device.GetHashCode();
            // Only the list counts enter the hash, so two instances that each hold two different
            // profile GUIDs hash alike yet compare unequal. FilePath must be non-null for the last
            // step.
            hash = hash * 87 + ProfileIds.Count;
            hash = hash * 87 + MacroIds.Count;
            hash = hash * 87 + FilePath.GetHashCode();

            return hash;
        }

        public override bool Equals(object obj)
        {
            var item = obj as S3ImportExportItems;
            if (item == null)
                return false;

            return Equals(item);
        }

        public bool Equals(S3ImportExportItems other)
        {
            return other != null &&
                   Device.Equals(other.Device) &&
                   ProfileIds.SequenceEqual(other.ProfileIds) &&
                   MacroIds.SequenceEqual(other.MacroIds) &&
                   FilePath.Equals(other.FilePath);
        }

        public override string ToString()
        {
            string profiles = string.Join(Environment.NewLine, ProfileIds.ToArray());
            string macros = string.Join(Environment.NewLine, MacroIds.ToArray());

            // Joining with newlines puts the first GUID on its label line and each later GUID on
            // its own line, and an empty list leaves the label bare.
            return $"{Device}{Environment.NewLine}" +
                   $"Profiles: {profiles}{Environment.NewLine}" +
                   $"Macros: {macros}{Environment.NewLine}" +
                   $"Path: {FilePath}";
        }
    }
}
