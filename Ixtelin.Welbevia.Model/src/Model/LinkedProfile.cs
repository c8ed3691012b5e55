/*
 * Wraps one Profile with an IsLinked flag for entries such as LinkedDeviceItem.ProfileList; the
 * setters store a value and raise OnPropertyChanged only when it changes.
 */
using Contract.Common;
using Ixtelin.Welbevia.Common;

namespace Ixtelin.Welbevia.Model
{
    public class LinkedProfile : ObservableObjectModel
    {
        #region constructor
        public LinkedProfile()
        {
            #region Init Variables

            // A new item starts with an empty Profile, not null, and unlinked.
            profile = new Profile();
            isLinked = false;

            #endregion
        }
        #endregion

        #region Private Members

        private Profile profile;
        private bool isLinked;

        #endregion

        #region Public Members

        public Profile Profile
        {
            get { return profile; }
            set
            {
                if (profile != value)
                {
                    var oldValue = profile;
                    profile = value;
                    OnPropertyChanged<Profile>("Profile", oldValue, value);
                }
            }
        }

        /// <summary>
        /// IsLinked is independent of Profile: replacing Profile leaves this flag as it was.
        /// </summary>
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
