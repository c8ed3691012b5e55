/*
 * Describes a named macro, identified by a Guid, that groups a list of OnBoardProfile entries for
 * data-contract and XML serialization. Equality and hashing use only Name and Guid, so the profile
 * list never affects whether two macros are equal. ToString prints the two identifiers, then each
 * profile's own ToString on its own line.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;

namespace Contract.OnBoardMemLib
{
    [Serializable]
    [DataContract]
    public class OnBoardMacro : ICloneable, IEquatable<OnBoardMacro>
    {
        [DataMember(Order = 1)]
        [DefaultValue("")]
        public string Name { get; set; }

        [DataMember(Order = 2)]
        public Guid Guid { get; set; }

        /// <summary>
        /// Follows the XmlSerializer ShouldSerialize convention: the Guid element is written only
        /// when it differs from Guid.Empty.
        /// </summary>
        public bool ShouldSerializeGuid()
        {
            return !Guid.Equals(Guid.Empty);
        }

        /// <summary>
        /// IsRequired makes DataContractSerializer throw when reading input that lacks this member;
        /// the constructor starts it as an empty list.
        /// </summary>
        [DataMember(Order = 3, IsRequired = true)]
        public List<OnBoardProfile> OnBoardProfiles { get; set; }

        public OnBoardMacro()
        {
            Name = string.Empty;
            Guid = Guid.Empty;
            OnBoardProfiles = new List<OnBoardProfile>();
        }

        #region ICloneable implementation

        object ICloneable.Clone()
        {
            return Clone();
        }
        
        public OnBoardMacro Clone()
        {
            return this.Copy();
        }

        #endregion

        #region IEquatable implementation

        public override int GetHashCode()
        {
            unchecked
            {
                int hash = 19;

                // Starts from 19 and folds in each field as hash*87+value, so with Name and Guid
                // hashes a and b the result is (1653+a)*87+b, wrapping on overflow.
                hash = hash * 87 + Name.GetHashCode();
                hash = hash * 87 + Guid.GetHashCode();

                return hash;
            }
        }

        public override bool Equals(object obj)
        {
            OnBoardMacro other = obj as OnBoardMacro;
            if (other == null)
            {
                return false;
            }

            return Equals(other);
        }

        public bool Equals(OnBoardMacro other)
        {
            if (other == null)
            {
                return false;
            }

            if (!Name.Equals(other.Name))
            {
                return false;
            }
            if (!Guid.Equals(other.Guid))
            {
                return false;
            }

            return true;
        }

        public override string ToString()
        {
            string profilesString = string.Join(Environment.NewLine, OnBoardProfiles);

            return "Name: " + Name + Environment.NewLine +
                "Guid: " + Guid + Environment.NewLine +
                "Profiles: " + profilesString;
        }

        #endregion
    }
}
