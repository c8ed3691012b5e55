/*
 * Names a feature by a Guid and a text name; two records are equal only when both match.
 */
using System;
using System.Runtime.Serialization;

namespace Contract.Common
{
    /// <summary>
    /// Names a feature; each contract fills in its own fixed name and id.
    /// </summary>
    [Serializable, DataContract]
    public class Feature : IEquatable<Feature>
    {
        [DataMember(Order = 1)]
        public Guid Id { get; set; }

        [DataMember(Order = 2)]
        public string Name { get; set; }

        public Feature()
        {
            Id = Guid.Empty;
            Name = string.Empty;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // A null Name hashes like an empty one. Equals treats null and empty as unequal,
                // so they can share a hash while staying unequal.
                return (19 * 87 + Id.GetHashCode()) * 87 + (Name ?? string.Empty).GetHashCode();
            }
        }

        public override bool Equals(object obj) { return Equals(obj as Feature); }

        public bool Equals(Feature other)
        {
            return other != null && Id == other.Id && Name == other.Name;
        }

        public override string ToString()
        {
            return "Feature Name: " + Name + Environment.NewLine + "Feature Id: " + Id;
        }
    }
}
