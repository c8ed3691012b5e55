/*
 * Holds a request to import profiles from a cloud device: a local Device, a CloudDevice and an
 * ordered list of profile GUIDs, all marked for data-contract serialization. Equality and hashing
 * both walk all three members, with profiles compared in order, so two instances are equal only
 * when their GUIDs appear in the same sequence.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System;
using Contract.Common;

namespace Contract.ImportExport
{
    [Serializable]
    [DataContract]
    public class S3CloudImportItems : IEquatable<S3CloudImportItems>, ICloneable
    {
        [DataMember(Order = 1)]
        public Device Device { get; set; }

        [DataMember(Order = 2)]
        public Device CloudDevice { get; set; }

        [DataMember(Order = 3, IsRequired = true)]
        public List<Guid> ProfileIds { get; set; }

        /// <summary>
        /// Starts every member non-null, which Equals, GetHashCode and ToString rely on, since each
        /// of them dereferences all three members.
        /// </summary>
        public S3CloudImportItems()
        {
            Device = new Device();
            CloudDevice = new Device();
            ProfileIds = new List<Guid>();
        }

        #region Clone
        object ICloneable.Clone()
        {
            return Clone();
        }

        public S3CloudImportItems Clone()
        {
            return this.Copy();
        }
        #endregion

        /// <summary>
        /// Assigns references, so the new instance shares the same ProfileIds list as other, and a
        /// GUID added through either one shows in both.
        /// </summary>
        public S3CloudImportItems(S3CloudImportItems other)
        {
            Device = other.Device;
            CloudDevice = other.CloudDevice;
            ProfileIds = other.ProfileIds;
        }

        public override int GetHashCode()
        {
            int hash = 19;
            // Multiplying by 87 before each addition makes order matter, and in C#'s default
            // unchecked context the sum wraps on overflow rather than throwing.
            hash = hash * 87 + Device.GetHashCode();
            hash = hash * 87 + CloudDevice.GetHashCode();
            foreach (Guid id in ProfileIds)
                hash = hash * 87 + id.GetHashCode();

            return hash;
        }

        public override bool Equals(object obj)
        {
            var item = obj as S3CloudImportItems;
            if (item == null)
                return false;

            return Equals(item);
        }

        public bool Equals(S3CloudImportItems other)
        {
            return other != null &&
                   Device.Equals(other.Device) &&
                   CloudDevice.Equals(other.CloudDevice) &&
                   ProfileIds.SequenceEqual(other.ProfileIds);
        }

        public override string ToString()
        {
            string profiles = string.Join(Environment.NewLine, ProfileIds.ToArray());

            return $"{Device}{Environment.NewLine}" +
                   $"{CloudDevice}{Environment.NewLine}" +
                   $"Profiles: {profiles}{Environment.NewLine}";
        }
    }
}
