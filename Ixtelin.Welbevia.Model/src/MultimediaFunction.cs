/*
 * Holds one multimedia action as an id, a lookup key and a display label, and raises an old/new
 * change notification when any of them changes. UpdateTranslations rebuilds the label from the
 * key, using the dictionary the application's current culture selects, so Key must be set first.
 */
using Ixtelin.Welbevia.Common;
using System;
using System.Linq;
using System.Threading;

namespace Ixtelin.Welbevia.Model
{
    public class MultimediaFunction : ObservableObjectModel
    {
        private string function;
        private int id;
        private string key;

        public void UpdateTranslations()
        {
            // With no key there is nothing to look up, so the label is left untouched.
            if (key != null)
            {
                var tempFunc = function;
                if (ApplicationSetting.GetApplicationSettingInstance().CurrentCulture == "en-US")
                {
                    // Lowering first matters because ToTitleCase leaves all-capital words alone:
                    // "VOLUME DOWN" becomes "volume down", then "Volume Down". First throws if the
                    // key is absent.
                    function = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == key).First().Value.ToLower());
                }
                else
                {
                    function = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == key).First().Value.ToLower());
                }
                // The field was written directly, so this fires even when the label did not
                // change.
                this.OnPropertyChanged("Function", tempFunc, function);
            }
        }

        public string Function
        {
            set
            {
                if (function != value)
                {
                    string oldValue = function;
                    function = value;
                    OnPropertyChanged("Function", oldValue, value);
                }
            }
            get { return function; }
        }

        public int Id
        {
            set
            {
                if (id != value)
                {
                    int oldValue = id;
                    id = value;
                    OnPropertyChanged("Id", oldValue, value);
                }
            }
            get { return id; }
        }

        public string Key
        {
            set
            {
                if (key != value)
                {
                    string oldValue = key;
                    key = value;
                    OnPropertyChanged("Key", oldValue, value);
                }
            }
            get { return key; }
        }
    }
}
