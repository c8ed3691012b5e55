/*
 * Holds a list of profiles and the one currently selected. Each setter raises a change
 * notification carrying the old and new values, but only when the stored reference actually
 * changes. Compare treats two models as equal by the ProfileId of their selections.
 */
using Contract.Common;
using Ixtelin.Welbevia.Common;
using System;
using System.Collections.Generic;

namespace Ixtelin.Welbevia.Model
{
    public class SwitchProfileModel : ObservableObjectModel, IBaseModel
    {
        #region private variables
        #endregion

        #region properties

        List<Profile> allProfiles;
        public List<Profile> AllProfiles
        {
            get { return allProfiles; }
            set
            {
                // List<T> does not overload !=, so this compares references: assigning a new list
                // with the same items still notifies, while changing the current list in place
                // notifies nothing.
                if (allProfiles != value)
                {
                    // The previous value is captured before it is overwritten, so listeners
                    // receive both values.
                    var oldValue = allProfiles;
                    allProfiles = value;
                    OnPropertyChanged("AllProfiles", oldValue, value);
                }
            }
        }

        Profile selectedProfile;
        public Profile SelectedProfile
        {
            get { return selectedProfile; }
            set
            {
                if (selectedProfile != value)
                {
                    var oldValue = selectedProfile;
                    selectedProfile = value;
                    OnPropertyChanged("SelectedProfile", oldValue, value);
                }
            }
        }

        #endregion

        #region constructor

        public SwitchProfileModel()
        {
        }

        #endregion

        /// <summary>
        /// Returns true for another SwitchProfileModel whose selected profile is null only when
        /// this one selects none either. Otherwise equal only when both select profiles with the
        /// same ProfileId. Exact type match, so subclasses never compare equal.
        /// </summary>
        public bool Compare(object obj)
        {
            if (obj == null)
                return false;

            if (obj.GetType() == typeof(SwitchProfileModel))
            {
                if (((SwitchProfileModel)obj).selectedProfile == null)
                    return selectedProfile == null;
                // Here the other model's selection is known to be non-null, so only this model's
                // selection needs the null check before ProfileId is read.
                if (selectedProfile != null && selectedProfile.ProfileId == ((SwitchProfileModel)obj).selectedProfile.ProfileId)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the runtime type, so a subclass instance reports its own type, which the
        /// exact-type check in Compare rejects.
        /// </summary>
        public Type GetObjectType()
        {
            return this.GetType();
        }
    }
}
