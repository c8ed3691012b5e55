using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using Contract.Common;

namespace Contract.GameManager
{
    /// <summary>
    /// Hold user defined game settings. Each instance holds the settings for a particular game entry.
    /// </summary>
    [Serializable]
    [DataContract]
    class GameSettingsInfo : ICloneable
    {
        #region ICloneable
        /// <summary>
        /// The explicit interface member forwards to the typed Clone so callers holding an
        /// ICloneable get the same copy as direct callers.
        /// </summary>
        object ICloneable.Clone()
        {
            return Clone();
        }

        public GameSettingsInfo Clone()
        {
            return this.Copy();
        }
        #endregion ICloneable

        [DataMember(Order = 1)]
        public Boolean  IsFavorite          { get; set; }
        /// <summary>
        /// Hide/show game entry from the GUI.
        /// </summary>
        [DataMember(Order = 2)]
        public Boolean IsHidden             { get; set; }
        /// <summary>
        /// Keep track of the last time the user accesses or starts an existing game entry.
        /// </summary>
        [DataMember(Order = 3)]
        public DateTime UserLastInteractTime { get; set; }
        /// <summary>
        /// The number of time the user has launched a game entry.
        /// </summary>
        [DataMember(Order = 4)]
        public Int32 UserTotalGameplayCount { get; set; }
        /// <summary>
        /// The total time that the user has played a game entry.
        /// </summary>
        [DataMember(Order = 5)]
        public Int32 UserTotalPlayedTime    { get; set; }
        /// <summary>
        /// Custom working directory path that the user has defined.
        /// </summary>
        [DataMember(Order = 6)]
        public String WorkingDirectory      { get; set; }
        /// <summary>
        /// Custom Display Name for the display of an game entry.
        /// </summary>
        [DataMember(Order = 7)]
        public String DisplayName           { get; set; }
        /// <summary>
        /// Unique Guid identifier for the game entry.
        /// </summary>
        [DataMember(Order = 8)]
        public Guid EntryGUID               { get; set; }

        [DataMember(Order = 9)]
        public String GameID                { get; set; }

        [DataMember(Order = 10)]
        public String LaunchExe { get; set; }

        [DataMember(Order = 11)]
        public String SteamId { get; set; }

        /// <summary>
        /// The constructor is private, so instances come only from deserialization or from Copy in
        /// Clone; DataContract deserialization does not need it.
        /// </summary>
        private GameSettingsInfo()
        {}


        /// <summary>
        /// Equality rests on EntryGUID alone, so two entries with different names, paths or
        /// statistics but the same GUID compare equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // An exact type check rather than "as", so a derived instance never equals a base
            // instance even with the same GUID.
            if (obj.GetType() != this.GetType())
            {
                return false;
            }

            return EntryGUID.Equals(((GameSettingsInfo)obj).EntryGUID);
        }
        
        /// <summary>
        /// The hash uses the same single field as Equals, keeping hashed collections consistent;
        /// changing EntryGUID while the object sits in a set or dictionary key loses it.
        /// </summary>
        public override Int32 GetHashCode()
        {
            return EntryGUID.GetHashCode();
        }

        public override string ToString()
        {
            return string.Format("Name: {0}, EntryGuid: {1}, LaunchExe: {2}, GameID: {3}, SteamId: {4}",
                                 DisplayName,
                                 EntryGUID,
                                 LaunchExe,
                                 GameID,
                                 SteamId
                                );
        }


    }
}
