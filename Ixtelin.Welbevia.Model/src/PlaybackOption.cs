/*
 * Represents one playback choice: a numeric Id, a lookup Key and the displayed Option text.
 * UpdateTranslations reloads Option from ApplicationSetting's EnglishDictionary for the "en-US"
 * culture, or from OthersDictionary for any other culture, matching on Key.
 */
using Ixtelin.Welbevia.Common;
using System.Linq;

namespace Ixtelin.Welbevia.Model
{
    public class PlaybackOption : ObservableObjectModel
    {
        public void UpdateTranslations()
        {
            // An option without a Key is skipped and keeps whatever text it had.
            if (key != null)
            {
                var oldOption = option;
                // Writing the field bypasses the setter's equality check, so the notification
                // below fires even when the text is unchanged. If the key is missing from the
                // chosen dictionary, First throws InvalidOperationException.
                option = ApplicationSetting.GetApplicationSettingInstance().CurrentCulture == "en-US"
                    ? ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == key).First().Value
                    : ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == key).First().Value;

                OnPropertyChanged("Option", oldOption, option);;
            }
        }

        private string option;
        public string Option
        {
            get { return option; }
            set
            {
                if (option != value)
                {
                    var oldval = option;
                    option = value;
                    OnPropertyChanged("Option", oldval, value);
                }
            }
        }
        private int id;
        public int Id
        {
            get { return id; }
            set
            {
                if (id != value)
                {
                    var oldval = id;
                    id = value;
                    OnPropertyChanged("Id", oldval, value);
                }
            }
        }
        private string key;
        public string Key
        {
            get { return key; }
            set
            {
                // Changing Key alone does not refresh Option; the text follows the new key only
                // after UpdateTranslations runs.
                if (key != value)
                {
                    var oldVal = key;
                    key = value;
                    OnPropertyChanged("Key", oldVal, value);
                }
            }
        }
    }
}
