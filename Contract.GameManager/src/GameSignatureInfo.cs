using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Contract.Common;

namespace Contract.GameManager
{
    /// <summary>
    /// Hold the game information used in the GUI. 
    /// Each instance holds the information of an installed game on the user's PC.
    /// </summary>
    [Serializable]
    [DataContract]
    public class GameSignatureInfo : IEquatable<GameSignatureInfo>, ICloneable
    {
        /// <summary>
        /// Unique Guid identifier for the game entry.
        /// </summary>
        [DataMember(Order = 1, IsRequired = true)]
        public Guid EntryGUID { get; set; }
        /// <summary>
        /// Full path of the game entry's icon file.
        /// </summary>
        [DataMember(Order = 2)]
        public String DisplayIconPath { get; set; }
        /// <summary>
        /// Name of the game detected by scanner.
        /// </summary>
        [DataMember(Order = 3)]
        public String DisplayName { get; set; }
        /// <summary>
        /// Keep track of the last time the user accesses or starts an existing game entry by the scanner.
        /// </summary>
        [DataMember(Order = 4)]
        public DateTime LastInteractTime { get; set; }
        /// <summary>
        /// Path of the launch executable.
        /// </summary>
        [DataMember(Order = 5, IsRequired = true)]
        public String LaunchExe { get; set; }
        /// <summary>
        /// Launch parameters for the game entry.
        /// </summary>
        [DataMember(Order = 6)]
        public String LaunchParams { get; set; }
        /// <summary>
        /// Assign color the game's icon so that it is easier for the user to identify the game
        /// </summary>
        [DataMember(Order = 8)]
        public String Color { get; set; }
        /// <summary>
        /// If any Light Pack is linked to the game.
        /// </summary>
        [DataMember(Order = 9)]
        public Boolean IsLinked { get; set; }
        /// <summary>
        /// List of linked Light Packs associated with this game.
        /// </summary>
        [DataMember(Order = 10)]
        public List<Profile> LinkedProfiles { get; set; }
        /// <summary>
        /// Id of the linked Light Pack used to create the association of a Game to a LightPack. 
        /// </summary>
        [DataMember(Order = 11)]
        public Guid LinkedLightPack { get; set; }
        /// <summary>
        /// List of linked devices associated with this game.
        /// </summary>
        [DataMember(Order = 12)]
        public List<UInt32> LinkedDevices { get; set; }



        /// <summary>
        /// The lists start empty rather than null so callers can add to them at once;
        /// deserialization does not run this constructor, so lists missing from the data can still
        /// be null.
        /// </summary>
        public GameSignatureInfo()
        {
            EntryGUID = Guid.Empty;
            LastInteractTime = DateTime.MinValue;
            LinkedProfiles = new List<Profile>();
            LinkedLightPack = Guid.Empty;
            LinkedDevices = new List<UInt32>();
        }

        #region ICloneable
        object ICloneable.Clone()
        {
            return Clone();
        }

        public GameSignatureInfo Clone()
        {
            return this.Copy();
        }
        #endregion ICloneable


        #region DebugOnly
        /// <summary>
        /// Each value carries its own newline, so the output spans one line per field, each label
        /// except the first starting a new line.
        /// </summary>
        public override String ToString()
        {
            return string.Format(
                " Name: {0} EntryGuid: {1} LaunchExe: {2} Last Played: {3} Icon Path: {4} IsLinked: {5} Color: {6}",
                (DisplayName + Environment.NewLine),
                (EntryGUID + Environment.NewLine),
                (LaunchExe + Environment.NewLine),
                (LastInteractTime + Environment.NewLine),
                (DisplayIconPath + Environment.NewLine),
                (IsLinked.ToString() + Environment.NewLine),
                (Color + Environment.NewLine)
                );
        }
        #endregion

        #region IEquatable!
        public override Int32 GetHashCode()
        {
            // The constant is folded at compile time to 437 and only shifts every hash equally;
            // the result still depends only on EntryGUID, matching Equals.
            return unchecked(19 * 23) + this.EntryGUID.GetHashCode();
        }

        public override Boolean Equals(Object obj)
        {
            var i = obj as GameSignatureInfo;
            if (i == null)
                return false;

            return Equals(i);
        }

        /// <summary>
        /// Only EntryGUID is compared, so an entry whose profiles, devices or link state changed
        /// still equals the old one; callers needing a content check must compare fields
        /// themselves.
        /// </summary>
        public Boolean Equals(GameSignatureInfo other)
        {
            return other != null && this.EntryGUID.Equals(other.EntryGUID);
        }
        #endregion
    }
}
