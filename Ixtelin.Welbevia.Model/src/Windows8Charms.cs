/*
 * Holds one selectable item with a name, numeric id, lookup key and selectable flag, and raises a
 * change notification with the old and new values whenever a setter changes one of them.
 * UpdateTranslations rebuilds the name from the key, using the application's English dictionary
 * when the current culture is en-US and the other dictionary otherwise. Key must be set before
 * calling it; a null key leaves the name unchanged.
 */
using Ixtelin.Welbevia.Common;
using System;
using System.Linq;
using Ixtelin.Welbevia.Logging;

namespace Ixtelin.Welbevia.Model
{
    public class Windows8Charms : ObservableObjectModel
    {
        private string name;
        private int id;
        private bool isSelectable;
        private string key;

        public Windows8Charms()
        {
            // Items start selectable; only the IsSelectable setter turns this off.
            isSelectable = true;            
        }

        public void UpdateTranslations()
        {
            if (this.key != null)
            {
                string oldValue = name; 
                if (ApplicationSetting.GetApplicationSettingInstance().CurrentCulture == "en-US")
                {	                   
                    // First throws InvalidOperationException when no dictionary entry matches the
                    // key. The value is lowercased and then title-cased with the thread's culture,
                    // so "SETTINGS" becomes "Settings".
                    name = System.Threading.Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == key).First().Value.ToLower()); 
                }
                else
                {
					name = System.Threading.Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == key).First().Value.ToLower());
                } 
                // Raised even when the translated text equals the old name, unlike the Name
                // setter, which skips unchanged values.
                OnPropertyChanged<string>("Name", oldValue, name);                
            }
        }
        public string Name
        {
            get { return name; }
            set
            {
                // The equality check stops repeated assignments of the same value from raising
                // notifications.
                if (name != value)
                {
                    string oldValue = name;
                    name = value;
                    OnPropertyChanged<string>("Name", oldValue, value);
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
                    int oldValue = id;
                    id = value;
                    OnPropertyChanged<int>("Id", oldValue, value);
                }
            }
        }

        public bool IsSelectable
        {
            get {
                return isSelectable;
            }
            set
            {
                if (isSelectable != value)
                {
                    bool oldValue = isSelectable;
                    isSelectable = value;
                    OnPropertyChanged<bool>("IsSelectable", oldValue, value);
                }
            }
        }

        public string Key
        {
            get {
                return key;
            }
            set
            {
                if (key != value)
                {
                    string oldValue = key;
                    key = value;
                    OnPropertyChanged<string>("Key", oldValue, value);
                }
            }
        }
    }
}
