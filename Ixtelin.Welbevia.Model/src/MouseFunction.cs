/*
 * Represents one mouse action as a display label, a numeric id and a lookup key, each raising a
 * change notification with old and new values through the base class. UpdateTranslations rebuilds
 * the label from the key using the dictionary that matches the culture set in the application
 * settings.
 */
using Ixtelin.Welbevia.Common;
using System.Linq;
using System.Threading;

namespace Ixtelin.Welbevia.Model
{
    public class MouseFunction : ObservableObjectModel
    {
        private string function;
        private int id;
        private string key;

        public void UpdateTranslations()
        {
            // Entries with no key keep their current label.
            if (key != null)
            {
                string oldValue = function;
                if (ApplicationSetting.GetApplicationSettingInstance().CurrentCulture == "en-US")
                {
                    // Takes the first dictionary entry whose key matches; First throws if there is
                    // none. The value is lowercased before title-casing because ToTitleCase leaves
                    // all-caps words alone, so "LEFT CLICK" becomes "Left Click" only after
                    // ToLower.
                    function = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == key).First().Value.ToLower());
                }
                else
                {
                    function = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == key).First().Value.ToLower());
                }
                // Unlike the Function setter, this always raises the notification, even when the
                // rebuilt label equals the old one.
                OnPropertyChanged("Function", oldValue, function);
            }            
        }

        public string Function
        {
            get
            {
                return function;
            }

            set
            {
                // String inequality compares contents, so assigning an equal label raises no
                // notification.
                if (function != value)
                {
                    string oldValue = function;
                    function = value;
                    OnPropertyChanged("Function", oldValue, value);
                }
            }
        }

        public int Id
        {
            get
            {
                return id;
            }

            set
            {
                if (id != value)
                {
                    int oldValue = id;
                    id = value;
                    OnPropertyChanged("Id", oldValue, value);
                }
            }
        }

        public string Key
        {
            get
            {
                return key;
            }

            set
            {
                if (key != value)
                {
                    string oldValue = key;
                    key = value;
                    OnPropertyChanged("Key", oldValue, value);
                }
            }
        }
    }
}
