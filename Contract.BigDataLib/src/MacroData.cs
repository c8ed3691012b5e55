/*
 * Holds a macro's name and Guid as a serializable value with field-wise equality and hashing, so
 * instances with the same name and Guid compare equal and hash alike. Defaults are an empty name
 * and Guid.Empty.
 */
using System;
using System.Runtime.Serialization;

namespace Contract.BigDataLib
{
    [Serializable]
    [DataContract]
    public class MacroData : IEquatable<MacroData>, ICloneable
    {
        [DataMember(Order = 1)]
        public String Name { get; set; }
        [DataMember(Order = 2)]
        public Guid Guid { get; set; }

        public MacroData()
        {
            Name = String.Empty;
            Guid = Guid.Empty;
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        public MacroData Clone()
        {
            return this.Copy();
        }

        public MacroData(string _name, Guid _guid)
        {
            Name = _name;
            Guid = _guid;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int hashCode = 19;
                // Name.GetHashCode is called directly, so Name is expected to be non-null whenever
                // hashing or Equals runs.
                hashCode = hashCode * 87 + this.Name.GetHashCode();
                hashCode = hashCode * 87 + this.Guid.GetHashCode();
                return hashCode;
            }
        }

        public override bool Equals(Object obj)
        {
            if (obj == null)
                return false;

            if (!(obj is MacroData))
                return false;

            return Equals(obj as MacroData);
        }

        public bool Equals(MacroData other)
        {
            if (other == null)
                return false;
            // string.Equals(string) is ordinal and case-sensitive, so "Macro" and "macro" count as
            // different macros.
            if (!Name.Equals(other.Name))
                return false;
            return Guid.Equals(other.Guid);
        }

        public override string ToString()
        {
            string out_str = "Name: " + this.Name + Environment.NewLine;
            // The Guid prints in its default hyphenated format.
            out_str += "Guid: " + this.Guid;

            return out_str;
        }
    }
}
