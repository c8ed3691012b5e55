/*
 * Pairs one game entry GUID with one linked light pack GUID as a serializable data contract.
 * Identity is the game GUID alone, so two pairs for the same game with different light packs count
 * as one entry.
 */
using System;
using System.Runtime.Serialization;
using Contract.Common;

namespace Contract.GameManager
{
    [Serializable]
    [DataContract]
	public class LinkedLightPackGames : IEquatable<LinkedLightPackGames>, ICloneable
    {
        [DataMember(Order = 1, IsRequired = true)]
        public Guid GameEntryGUID { get; set; }
        /// <summary>
        /// Not required, so when this member is absent from incoming data it keeps Guid's default,
        /// which is the same as Guid.Empty.
        /// </summary>
        [DataMember(Order = 2)]
        public Guid LinkedLightPack { get; set; }

        public LinkedLightPackGames()
        {
            GameEntryGUID = Guid.Empty;
            LinkedLightPack = Guid.Empty;
        }

        #region ICloneable
        object ICloneable.Clone()
        {
            return Clone();
        }

        public LinkedLightPackGames Clone()
        {
            return this.Copy();
        }
        #endregion ICloneable


        public override Int32 GetHashCode()
        {
            // Adds the fixed 437 to the game GUID's hash, matching the game-GUID-only equality
            // below.
            return unchecked(19 * 23) + this.GameEntryGUID.GetHashCode();
        }

        public override Boolean Equals(Object obj)
        {
            var i = obj as LinkedLightPackGames;
            if (i == null)
                return false;

            return Equals(i);
        }

        public Boolean Equals(LinkedLightPackGames other)
        {
            // LinkedLightPack plays no part here.
            return other != null && this.GameEntryGUID.Equals(other.GameEntryGUID);
        }

        public override String ToString()
        {
            // Prints the game GUID and the light pack GUID on separate lines.
            String message = String.Format("Game GUID: {0}{1}Linked LightPacks GUID: {2}",
                this.GameEntryGUID,
                Environment.NewLine,
                this.LinkedLightPack);
            
            return message;
        }
	}
}
