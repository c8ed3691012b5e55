/*
 * Wraps one LightingEffects profile with an IsLinked flag, so lists such as
 * LinkedDeviceItem.LightingProfileList can show which light packs are linked. Both properties
 * raise OnPropertyChanged with the old and new value only when the value changes.
 */
using Ixtelin.Welbevia.Common;
using Contract.LightingEffectsLib;

namespace Ixtelin.Welbevia.Model
{
    public class LinkedLightPack : ObservableObjectModel
    {
        #region constructor
        public LinkedLightPack()
        {
            #region Init Variables

            // Starts with an empty LightingEffects and unlinked, so Profile is not null on a new
            // object.
            profile = new LightingEffects();
            isLinked = false;

            #endregion

        }
        #endregion

        #region Private Members

        private LightingEffects profile;
        private bool isLinked;

        #endregion

        #region Public Members

        public LightingEffects Profile
        {
            get { return profile; }
            set
            {
                if (profile != value)
                {
                    var oldValue = profile;
                    profile = value;
                    OnPropertyChanged<LightingEffects>("Profile", oldValue, value);
                }
            }
        }

        public bool IsLinked
        {
            get { return isLinked; }
            set
            {
                if (isLinked != value)
                {
                    var oldValue = isLinked;
                    isLinked = value;
                    OnPropertyChanged("IsLinked", oldValue, value);
                }
            }
        }

        #endregion
    }
}
