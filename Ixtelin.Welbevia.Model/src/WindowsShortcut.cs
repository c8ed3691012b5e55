/*
 * Holds one shortcut entry: a lookup key, a numeric id and a display text that is rebuilt on
 * request from one of two translation dictionaries held by the application settings. When the
 * settings' culture string is exactly "en-US" the text comes from EnglishDictionary, otherwise
 * from OthersDictionary, and it is title-cased with the current thread's culture. Each property
 * setter raises a change notification with the old and new value only when the value actually
 * changes.
 */
using System.Linq;
using System.Threading;
using Ixtelin.Welbevia.Common;


namespace Ixtelin.Welbevia.Model
{
    public class WindowsShortcut : ObservableObjectModel
    {
        /// <summary>
        /// Display text shown for the shortcut; written by the Shourtcut setter or recomputed by
        /// UpdateTranslations from the entry named by key.
        /// </summary>
        private string shourtcut;
        private int id;
        private string key;

        public void UpdateTranslations()
        {
            // Until Key has been assigned there is nothing to look up, so the text is left as it
            // is and no notification is raised.
            if (key != null)
            {
                var oldValue = shourtcut;

                // First throws InvalidOperationException when no entry has this key. The text is
                // lowered before ToTitleCase because ToTitleCase leaves all-upper-case words
                // unchanged; for example "open the FILE" becomes "open the file" and then "Open
                // The File".
                if (ApplicationSetting.GetApplicationSettingInstance().CurrentCulture == "en-US")
                {
                    shourtcut =
                        Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(
                            ApplicationSetting.GetApplicationSettingInstance()
                                .EnglishDictionary.Where(x => x.Key == key)
                                .First()
                                .Value.ToLower());
                }
                else
                {
                    shourtcut =
                        Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(
                            ApplicationSetting.GetApplicationSettingInstance()
                                .OthersDictionary.Where(x => x.Key == key)
                                .First()
                                .Value.ToLower());
                }

                // Raised even when the recomputed text equals the old one, unlike the Shourtcut
                // setter, which stays silent on equal values.
                OnPropertyChanged("Shourtcut", oldValue, shourtcut);
            }           
        }

        public string Shourtcut
        {
            get { return shourtcut; }
            set
            {
                if (shourtcut != value)
                {
                    var oldValue = shourtcut;
                    shourtcut = value;
                    OnPropertyChanged("Shourtcut", oldValue, value);
                }
            }
        }

        public int Id
        {
            get { return id; }
            set
            {
                if (id != value)
                {
                    var oldValue = id;
                    id = value;
                    OnPropertyChanged("Id", oldValue, value);
                }
            }
        }

        public string Key
        {
            get { return key; }
            set
            {
                if (key != value)
                {
                    var oldValue = key;
                    key = value;
                    OnPropertyChanged("Key", oldValue, value);
                }
            }
        }
    }

}
