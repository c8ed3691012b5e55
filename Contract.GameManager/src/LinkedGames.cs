/*
 * Records the profiles linked to one game entry, a per-device profile map and an optional custom
 * cover art path, as a data contract. Equality and hashing look only at GameEntryGUID, so
 * instances with different profiles still count as the same entry in sets and dictionary keys.
 * LinkedDevicesTypes is computed from LinkedProfiles rather than stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Contract.Common;

namespace Contract.GameManager
{
    [Serializable]
    [DataContract]
	public class LinkedGames : IEquatable<LinkedGames>, ICloneable
    {
        [DataMember(Order = 1, IsRequired = true)]
        public Guid GameEntryGUID { get; set; }
        [DataMember(Order = 2)]
        public List<Profile> LinkedProfiles { get; set; }
        /// <summary>
        /// Order 4 is declared above Order 3, but DataContractSerializer writes members by Order,
        /// so CustomCoverArt comes before this map on the wire.
        /// </summary>
        [DataMember(Order = 4)]
        public SerializableDictionary<UInt32, Profile> LinkedDeviceProfile { get; set; }
        [DataMember(Order = 3)]
        public String CustomCoverArt { get; set; }


        /// <summary>
        /// XmlIgnore keeps this computed view out of XML output, and with no DataMember the data
        /// contract serializer skips it too.
        /// </summary>
        [XmlIgnore]
        public IEnumerable<UInt32> LinkedDevicesTypes
        {
            get 
            {
                // Evaluated lazily on each enumeration, so it reflects later list changes. For
                // example, profiles on devices of types 1, 1 and 2 yield 1 and 2.
                return LinkedProfiles
                        .Select(x => x.Device)
                        .Select(x => x.Type)
                        .Distinct();
            }
        }

        public LinkedGames()
        {
            // DataContractSerializer does not run constructors, so these defaults apply only to
            // instances created in code.
            GameEntryGUID = Guid.Empty;
            LinkedProfiles = new List<Profile>();
            LinkedDeviceProfile = new SerializableDictionary<UInt32, Profile>();
        }

        #region ICloneable
        object ICloneable.Clone()
        {
            return Clone();
        }

        public LinkedGames Clone()
        {
            return this.Copy();
        }
        #endregion ICloneable


        public override Int32 GetHashCode()
        {
            // The constant 437 shifts every hash by the same amount, so equal GUIDs still hash
            // equally.
            return unchecked(19 * 23) + this.GameEntryGUID.GetHashCode();
        }

        public override Boolean Equals(Object obj)
        {
            var i = obj as LinkedGames;
            if (i == null)
                return false;

            return Equals(i);
        }

        public Boolean Equals(LinkedGames other)
        {
            // Two default-constructed instances both hold Guid.Empty and therefore compare equal.
            return other != null && this.GameEntryGUID.Equals(other.GameEntryGUID);
        }

        public override String ToString()
        {
            String message = String.Format("Game GUID: {0}{1}Linked Profiles Count: {2}{3}Linked Profiles Id: {4}",
                this.GameEntryGUID, 
                Environment.NewLine,
                this.LinkedProfiles.Count,
                Environment.NewLine,
                string.Join("," + Environment.NewLine, this.LinkedProfiles.Select(x => x.ProfileId)));
            
            return message;
        }
	}
}
