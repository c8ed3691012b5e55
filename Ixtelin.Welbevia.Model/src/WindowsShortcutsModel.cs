/*
 * Builds a fixed list of fourteen shortcut entries whose display texts are looked up by key in the
 * settings' English or other-language dictionary, and tracks which entry is selected. The
 * dictionary is chosen once, by the settings' culture string at construction time; later language
 * switches reach the entries only through UpdateTranslations, which asks each entry to redo its
 * own lookup with its stored key. List and selection are exposed as notifying properties. Compare
 * treats two models as equal when their selected entries show the same text, and GetObjectType
 * reports the instance's runtime type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Ixtelin.Welbevia.Common;

namespace Ixtelin.Welbevia.Model
{
    public class WindowsShortcutsModel : ObservableObjectModel, IBaseModel
    {
        /// <summary>
        /// Owned by this model; replaced only through the ShortcutsList setter.
        /// </summary>
        private List<WindowsShortcut> shortcutsList;
        /// <summary>
        /// Set to the first entry by the constructor; it is not reset when the list is replaced, so
        /// it may refer to an entry outside the current list.
        /// </summary>
        private WindowsShortcut        selectedShortcut;

        /// <summary>
        /// The object initializers assign Shourtcut, Id and Key in that order, so each entry raises
        /// three change notifications while it is built, before the model can have subscribers of
        /// its own.
        /// </summary>
        public WindowsShortcutsModel()
        {
            shortcutsList = new List<WindowsShortcut>();
            // The culture string is compared exactly; any value other than "en-US", including a
            // different English culture, takes the OthersDictionary branch.
            if (ApplicationSetting.GetApplicationSettingInstance().CurrentCulture == "en-US")
            {
                // Ids run from 1 to 14 in insertion order, so an entry's Id is its list index plus
                // one; for example "Cut" has Id 12 and index 11. Each key must exist in the
                // dictionary or First throws and the model is not created.
                shortcutsList.Add(new WindowsShortcut() { Shourtcut = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Launch_Calculator").First().Value.ToLower()), Id = 1, Key = "Launch_Calculator" });
                shortcutsList.Add(new WindowsShortcut() { Shourtcut = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Launch_MSPaint").First().Value.ToLower()), Id = 2, Key = "Launch_MSPaint" });
                shortcutsList.Add(new WindowsShortcut() { Shourtcut = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Launch_Notepad").First().Value.ToLower()), Id = 3, Key = "Launch_Notepad" });
                shortcutsList.Add(new WindowsShortcut() { Shourtcut = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Launch_Snipping_Tool").First().Value.ToLower()), Id = 4, Key = "Launch_Snipping_Tool" });
                shortcutsList.Add(new WindowsShortcut() { Shourtcut = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Launch_Task_Manager").First().Value.ToLower()), Id = 5, Key = "Launch_Task_Manager" });
                shortcutsList.Add(new WindowsShortcut() { Shourtcut = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Open_User_Directory").First().Value.ToLower()), Id = 6, Key = "Open_User_Directory" });
                shortcutsList.Add(new WindowsShortcut() { Shourtcut = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Open_System_Utility_Settings_Menu").First().Value.ToLower()), Id = 7, Key = "Open_System_Utility_Settings_Menu" });
                shortcutsList.Add(new WindowsShortcut() { Shourtcut = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Show_Desktop").First().Value.ToLower()), Id = 8, Key = "Show_Desktop" });
                shortcutsList.Add(new WindowsShortcut() { Shourtcut = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Cycle_Apps").First().Value.ToLower()), Id = 9, Key = "Cycle_Apps" });
                shortcutsList.Add(new WindowsShortcut() { Shourtcut = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Switch_Apps").First().Value.ToLower()), Id = 10, Key = "Switch_Apps" });
                shortcutsList.Add(new WindowsShortcut() { Shourtcut = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Close_App").First().Value.ToLower()), Id = 11, Key = "Close_App" });
                shortcutsList.Add(new WindowsShortcut() { Shourtcut = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Cut").First().Value.ToLower()), Id = 12, Key = "Cut" });
                shortcutsList.Add(new WindowsShortcut() { Shourtcut = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "WS_Copy").First().Value.ToLower()), Id = 13, Key = "WS_Copy" });
                shortcutsList.Add(new WindowsShortcut() { Shourtcut = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Paste").First().Value.ToLower()), Id = 14, Key = "Paste" });
            }
            else
            {
                // The same fourteen keys and ids as the English branch, in the same order, so Ids
                // stay stable across languages; only the source dictionary differs.
                shortcutsList.Add(new WindowsShortcut() { Shourtcut = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Launch_Calculator").First().Value.ToLower()), Id = 1, Key = "Launch_Calculator" });
                shortcutsList.Add(new WindowsShortcut() { Shourtcut = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Launch_MSPaint").First().Value.ToLower()), Id = 2, Key = "Launch_MSPaint" });
                shortcutsList.Add(new WindowsShortcut() { Shourtcut = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Launch_Notepad").First().Value.ToLower()), Id = 3, Key = "Launch_Notepad" });
                shortcutsList.Add(new WindowsShortcut() { Shourtcut = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Launch_Snipping_Tool").First().Value.ToLower()), Id = 4, Key = "Launch_Snipping_Tool" });
                shortcutsList.Add(new WindowsShortcut() { Shourtcut = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Launch_Task_Manager").First().Value.ToLower()), Id = 5, Key = "Launch_Task_Manager" });
                shortcutsList.Add(new WindowsShortcut() { Shourtcut = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Open_User_Directory").First().Value.ToLower()), Id = 6, Key = "Open_User_Directory" });
                shortcutsList.Add(new WindowsShortcut() { Shourtcut = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Open_System_Utility_Settings_Menu").First().Value.ToLower()), Id = 7, Key = "Open_System_Utility_Settings_Menu" });
                shortcutsList.Add(new WindowsShortcut() { Shourtcut = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Show_Desktop").First().Value.ToLower()), Id = 8, Key = "Show_Desktop" });
                shortcutsList.Add(new WindowsShortcut() { Shourtcut = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Cycle_Apps").First().Value.ToLower()), Id = 9, Key = "Cycle_Apps" });
                shortcutsList.Add(new WindowsShortcut() { Shourtcut = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Switch_Apps").First().Value.ToLower()), Id = 10, Key = "Switch_Apps" });
                shortcutsList.Add(new WindowsShortcut() { Shourtcut = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Close_App").First().Value.ToLower()), Id = 11, Key = "Close_App" });
                shortcutsList.Add(new WindowsShortcut() { Shourtcut = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Cut").First().Value.ToLower()), Id = 12, Key = "Cut" });
                shortcutsList.Add(new WindowsShortcut() { Shourtcut = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "WS_Copy").First().Value.ToLower()), Id = 13, Key = "WS_Copy" });
                shortcutsList.Add(new WindowsShortcut() { Shourtcut = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Paste").First().Value.ToLower()), Id = 14, Key = "Paste" });
            }

            // The field is set directly, so no SelectedShortcut notification is raised at
            // construction.
            selectedShortcut = shortcutsList[0];

        }

        /// <summary>
        /// Every entry has its Key set by the constructor, so each one redoes its lookup against
        /// whichever dictionary the current culture string selects; entries added later without a
        /// Key keep their text.
        /// </summary>
        public void UpdateTranslations()
        {
            foreach(var item in shortcutsList)
            {
                item.UpdateTranslations();
            }
        }

        /// <summary>
        /// The setter compares by reference: adding or removing entries in the existing list raises
        /// no notification, and only assigning a different list instance does.
        /// </summary>
        public List<WindowsShortcut> ShortcutsList
        {
            get
            {
                return shortcutsList;
            }
            set
            {
                if (shortcutsList != value)
                {
                    var oldValue = shortcutsList;
                    shortcutsList = value;
                    OnPropertyChanged("ShortcutsList", oldValue, value);
                }
            }
        }

        /// <summary>
        /// Equality here is by reference, so assigning the entry that is already selected raises
        /// nothing.
        /// </summary>
        public WindowsShortcut SelectedShortcut
        {
            get
            {
                return selectedShortcut;
            }
            set
            {
                if (selectedShortcut != value)
                {
                    var oldValue = selectedShortcut;
                    selectedShortcut = value;
                    OnPropertyChanged("SelectedShortcut", oldValue, value);
                }
            }
        }

        /// <summary>
        /// GetType returns the runtime type, so a derived instance reports its derived type rather
        /// than WindowsShortcutsModel.
        /// </summary>
        public Type GetObjectType()
        {
            return this.GetType();
        }

        /// <summary>
        /// The type test is exact, so instances of a derived type never compare equal. Both models
        /// need a non-null SelectedShortcut, because both are dereferenced before their texts are
        /// compared.
        /// </summary>
        public bool Compare(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            else if (obj.GetType() == typeof(WindowsShortcutsModel) && SelectedShortcut.Shourtcut == ((WindowsShortcutsModel)obj).SelectedShortcut.Shourtcut)
            {
                // Equality rests only on the selected entries' display texts, not on their Ids or
                // keys; two models built under different cultures can select the same entry and
                // still compare unequal.
                return true;
            }

            // Reached for any object of another type, or when the selected texts differ.
            return false;
        }
    }
}
