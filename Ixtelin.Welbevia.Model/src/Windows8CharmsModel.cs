/*
 * Builds the list of charm and gesture entries shown to the user and tracks which one is selected.
 * The constructor picks the English or the other-language dictionary from the application
 * settings, looks up each entry's display name by key, and marks some snap entries as not
 * selectable depending on the Windows product name. That product name is read fresh from the
 * registry on every OS check. The two properties raise change notifications with old and new
 * values, and Compare treats two models as equal when their selected entries share a display name.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.Logging;

namespace Ixtelin.Welbevia.Model
{
    /// <summary>
    /// Implements IBaseModel through GetObjectType and Compare and raises notifications through the
    /// OnPropertyChanged overload inherited from ObservableObjectModel.
    /// </summary>
    public class Windows8CharmsModel : ObservableObjectModel, IBaseModel
    {
       
        /// <summary>
        /// Entries are kept in insertion order with Id values 0 to 10, then 12 and 13; no entry
        /// gets Id 11. Index 0 is the cycle-through-apps entry, which the constructor uses as the
        /// default selection.
        /// </summary>
        private List<Windows8Charms> charmsList;
        /// <summary>
        /// Set to the first list entry at the end of the constructor, so it is non-null after
        /// construction unless the setter later assigns null.
        /// </summary>
        private Windows8Charms selectedCharm;
       

        public Windows8CharmsModel()
        {
            charmsList = new List<Windows8Charms>();
            // The culture test is an exact string match, so any value other than "en-US",
            // including other English cultures, takes the OthersDictionary branch.
            if (ApplicationSetting.GetApplicationSettingInstance().CurrentCulture == "en-US")
            {
                // Where(...).First() throws InvalidOperationException if the key is missing from
                // the dictionary. The value is lowercased before ToTitleCase because ToTitleCase
                // leaves all-uppercase words unchanged; for example "CYCLE THROUGH APPS" becomes
                // "cycle through apps" and then "Cycle Through Apps".
                charmsList.Add(new Windows8Charms { Name = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Cycle_through_Apps").First().Value.ToLower()), Id = 0, Key = "Cycle_through_Apps" });
                // Each OS check opens the registry again, and this one can read it twice, once per
                // product-name test.
                if (IsWindows8Dot1OrWindows10())//windows 8.1 or higher
                {
                    // On a product name containing 8.1 or 10, the right/left/none snap entry is
                    // added but made unselectable. The else branch below keeps its default
                    // selectability for every other product name, not only Windows 8.
                    charmsList.Add(new Windows8Charms { Name = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Snap_App_To_Right_Left_None").First().Value.ToLower()), Id = 1, IsSelectable = false, Key = "Snap_App_To_Right_Left_None" });
                }
                else//windows 8
                {
                    charmsList.Add(new Windows8Charms { Name = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Snap_App_To_Right_Left_None").First().Value.ToLower()), Id = 1, Key = "Snap_App_To_Right_Left_None" });
                }

                //Only windows 8 get these options
                if (IsWindows8())
                {
                    // Reached only when the product name equals "Windows 8" or "Windows 8 Pro"
                    // exactly. Here the four directional snap entries are made unselectable; any
                    // other edition name falls to the else branch.
                    charmsList.Add(new Windows8Charms { Name = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Snap_App_To_Left").First().Value.ToLower()), Id = 2, IsSelectable = false, Key = "Snap_App_To_Left" });
                    charmsList.Add(new Windows8Charms { Name = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Snap_App_To_Right").First().Value.ToLower()), Id = 3, IsSelectable = false, Key = "Snap_App_To_Right" });
                    charmsList.Add(new Windows8Charms { Name = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Snap_App_To_Up").First().Value.ToLower()), Id = 4, IsSelectable = false, Key = "Snap_App_To_Up" });
                    charmsList.Add(new Windows8Charms { Name = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Snap_App_To_Down").First().Value.ToLower()), Id = 5, IsSelectable = false, Key = "Snap_App_To_Down" });
                }
                //windows 7, windows 8.1, windows 10
                else
                {
                    // Same four entries and Ids as the Windows 8 branch, but IsSelectable is left
                    // at its default.
                    charmsList.Add(new Windows8Charms { Name = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Snap_App_To_Left").First().Value.ToLower()), Id = 2, Key = "Snap_App_To_Left" });
                    charmsList.Add(new Windows8Charms { Name = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Snap_App_To_Right").First().Value.ToLower()), Id = 3, Key = "Snap_App_To_Right" });
                    charmsList.Add(new Windows8Charms { Name = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Snap_App_To_Up").First().Value.ToLower()), Id = 4, Key = "Snap_App_To_Up" });
                    charmsList.Add(new Windows8Charms { Name = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Snap_App_To_Down").First().Value.ToLower()), Id = 5, Key = "Snap_App_To_Down" });
                }
                // These remaining entries are added on every OS with default selectability.
                charmsList.Add(new Windows8Charms { Name = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Take_Screenshot_and_Save_to_Pictures").First().Value.ToLower()), Id = 6, Key = "Take_Screenshot_and_Save_to_Pictures" });
                charmsList.Add(new Windows8Charms { Name = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "App_Bar").First().Value.ToLower()), Id = 7, Key = "App_Bar" });
                charmsList.Add(new Windows8Charms { Name = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Search_Charm").First().Value.ToLower()), Id = 8, Key = "Search_Charm" });
                charmsList.Add(new Windows8Charms { Name = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Share_Charm").First().Value.ToLower()), Id = 9, Key = "Share_Charm" });
                charmsList.Add(new Windows8Charms { Name = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Start_Toggle_between_Desktop_and_Metro").First().Value.ToLower()), Id = 10, Key = "Start_Toggle_between_Desktop_and_Metro" });
                // The Id jumps from 10 to 12 here, so code that looks entries up by Id must not
                // assume the Ids are contiguous.
                charmsList.Add(new Windows8Charms { Name = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Device_Charm").First().Value.ToLower()), Id = 12, Key = "Device_Charm" });
                charmsList.Add(new Windows8Charms { Name = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Settings_Charm").First().Value.ToLower()), Id = 13, Key = "Settings_Charm" });
            }
            else
            {
                // Mirrors the English branch entry for entry, with the same keys, Ids and
                // selectability rules; only the source dictionary differs.
                charmsList.Add(new Windows8Charms { Name = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Cycle_through_Apps").First().Value.ToLower()), Id = 0, Key = "Cycle_through_Apps" });
                if (IsWindows8Dot1OrWindows10())//windows 8.1 or higher
                {
                    charmsList.Add(new Windows8Charms { Name = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Snap_App_To_Right_Left_None").First().Value.ToLower()), Id = 1, IsSelectable = false, Key = "Snap_App_To_Right_Left_None" });
                }
                else//windows 8
                {
                    charmsList.Add(new Windows8Charms { Name = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Snap_App_To_Right_Left_None").First().Value.ToLower()), Id = 1, Key = "Snap_App_To_Right_Left_None" });
                }

                //Only windows 8 get these options
                if (IsWindows8())
                {
                    charmsList.Add(new Windows8Charms { Name = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Snap_App_To_Left").First().Value.ToLower()), Id = 2, IsSelectable = false, Key = "Snap_App_To_Left" });
                    charmsList.Add(new Windows8Charms { Name = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Snap_App_To_Right").First().Value.ToLower()), Id = 3, IsSelectable = false, Key = "Snap_App_To_Right" });
                    charmsList.Add(new Windows8Charms { Name = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Snap_App_To_Up").First().Value.ToLower()), Id = 4, IsSelectable = false, Key = "Snap_App_To_Up" });
                    charmsList.Add(new Windows8Charms { Name = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Snap_App_To_Down").First().Value.ToLower()), Id = 5, IsSelectable = false, Key = "Snap_App_To_Down" });
                }
                //windows 7, windows 8.1, windows 10
                else
                {
                    charmsList.Add(new Windows8Charms { Name = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Snap_App_To_Left").First().Value.ToLower()), Id = 2, Key = "Snap_App_To_Left" });
                    charmsList.Add(new Windows8Charms { Name = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Snap_App_To_Right").First().Value.ToLower()), Id = 3, Key = "Snap_App_To_Right" });
                    charmsList.Add(new Windows8Charms { Name = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Snap_App_To_Up").First().Value.ToLower()), Id = 4, Key = "Snap_App_To_Up" });
                    charmsList.Add(new Windows8Charms { Name = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Snap_App_To_Down").First().Value.ToLower()), Id = 5, Key = "Snap_App_To_Down" });
                }
                charmsList.Add(new Windows8Charms { Name = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Take_Screenshot_and_Save_to_Pictures").First().Value.ToLower()), Id = 6, Key = "Take_Screenshot_and_Save_to_Pictures" });
                charmsList.Add(new Windows8Charms { Name = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "App_Bar").First().Value.ToLower()), Id = 7, Key = "App_Bar" });
                charmsList.Add(new Windows8Charms { Name = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Search_Charm").First().Value.ToLower()), Id = 8, Key = "Search_Charm" });
                charmsList.Add(new Windows8Charms { Name = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Share_Charm").First().Value.ToLower()), Id = 9, Key = "Share_Charm" });
                charmsList.Add(new Windows8Charms { Name = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Start_Toggle_between_Desktop_and_Metro").First().Value.ToLower()), Id = 10, Key = "Start_Toggle_between_Desktop_and_Metro" });
                charmsList.Add(new Windows8Charms { Name = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Device_Charm").First().Value.ToLower()), Id = 12, Key = "Device_Charm" });
                charmsList.Add(new Windows8Charms { Name = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Settings_Charm").First().Value.ToLower()), Id = 13, Key = "Settings_Charm" });
            }
            //set default selected charm
            selectedCharm = charmsList[0];

        }
        /// <summary>
        /// Performs a case-sensitive substring test against ProductName under
        /// HKLM\SOFTWARE\Microsoft\Windows NT\CurrentVersion and logs the name it read. If the
        /// subkey is absent, OpenSubKey returns null; if the value is absent, GetValue returns
        /// null. Either case ends in a NullReferenceException.
        /// </summary>
        public bool IsCurrentOSContains(string name)
        {

            RegistryKey key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion");
            object productNameValue = key.GetValue("ProductName");
            RzLogger.WriteLine("Windows Product Name is : " + productNameValue);
            return ((string)productNameValue).Contains(name);
        }
        /// <summary>
        /// Performs an exact, case-sensitive equality test against the same registry value, with
        /// the same null behaviour, but without logging.
        /// </summary>
        public bool IsCurrentOSEqual(string name)
        {
            RegistryKey key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion");
            object productNameValue = key.GetValue("ProductName");
            return ((string)productNameValue).Equals(name);
        }
        /// <summary>
        /// Uses a substring match, so names such as "Windows 10 Pro" or "Windows 8.1 Enterprise"
        /// both return true.
        /// </summary>
        public bool IsWindows8Dot1OrWindows10()
        {
            return IsCurrentOSContains("Windows 8.1") || IsCurrentOSContains("Windows 10");
        }

        /// <summary>
        /// Uses exact matches on only two names; a product name like "Windows 8 Enterprise" returns
        /// false here and also false in IsWindows8Dot1OrWindows10.
        /// </summary>
        public bool IsWindows8()
        {
            return IsCurrentOSEqual("Windows 8") || IsCurrentOSEqual("Windows 8 Pro");
        }

        /// <summary>
        /// Forwards the call to each entry in list order. If SelectedCharm still refers to one of
        /// these entries, it is refreshed as part of the loop.
        /// </summary>
        public void UpdateTranslations()
        {
            foreach (var charm in charmsList)
            {
                charm.UpdateTranslations();
            }
        }

        #region Properties
        /// <summary>
        /// For this List type, the setter compares by reference, so assigning the same list
        /// instance raises no notification. Replacing the list does not reset SelectedCharm, which
        /// can then refer to an entry outside the new list.
        /// </summary>
        public List<Windows8Charms> CharmsList
        {
            get
            {
                return charmsList;
            }

            set
            {
                if (charmsList != value)
                {
                    var oldValue = charmsList;
                    charmsList = value;
                    OnPropertyChanged("CharmsList", oldValue, value);
                }
            }
        }

        /// <summary>
        /// Notifies only when the new value differs from the current one under the != operator of
        /// Windows8Charms.
        /// </summary>
        public Windows8Charms SelectedCharm
        {
            get
            {
                return selectedCharm;
            }

            set
            {
                if (selectedCharm != value)
                {
                    var oldValue = selectedCharm;
                    selectedCharm = value;
                    OnPropertyChanged("SelectedCharm", oldValue, value);
                }
            }
        }

        #endregion

        #region IBaseModel Implementation

        /// <summary>
        /// Get Object Type
        /// </summary>
        public Type GetObjectType()
        {
            // Returns the runtime type, so a derived model reports its own type rather than
            // Windows8CharmsModel.
            return this.GetType();
        }

        /// <summary>
        /// Compare a given object with current object
        /// </summary>
        public bool Compare(Object obj)
        {
            // A null argument is never equal, so no type check or name access happens for it.
            if (obj == null)
            {
                return false;
            }

            // The exact type test rejects derived types. Only the selected entries' Names are
            // compared, with ordinal string equality, so two models with different lists but
            // equally named selections count as equal. If either SelectedCharm is null, reading
            // Name throws.
            if (obj.GetType() == typeof(Windows8CharmsModel) && this.SelectedCharm.Name == ((Windows8CharmsModel)obj).SelectedCharm.Name)
            {
                return true;
            }

            // Reached for any other type or for differing selected names.
            return false;
        }

        #endregion
    }
}
