/*
 * Holds one selectable joystick function: a numeric Id, its display text in Function, and an
 * optional Key naming an entry in the application's translation tables. Each setter calls
 * OnPropertyChanged with the old and new value only when the value differs. UpdateTranslations
 * rebuilds Function from the current culture's table using Key.
 */
using Ixtelin.Welbevia.Common;
using System;
using System.Linq;

namespace Ixtelin.Welbevia.Model
{
    public class JoystickFunction : ObservableObjectModel
    {
        private int id;

        public int Id
        {
            get { return this.id; }
            set
            {
                if (this.id != value)
                {
                    var tmp = this.id;
                    this.id = value;
                    OnPropertyChanged("Id", tmp, value);
                }
            }
        }

        private string function;
        public string Function
        {
            get { return this.function; }
            set
            {
                if (this.function != value)
                {
                    var tmp = this.function;
                    this.function = value;
                    OnPropertyChanged("Function", tmp, value);
                }
            }
        }

        private string key;
        public string Key
        {
            get { return this.key; }
            set
            {
                if (this.key != value)
                {
                    var tmp = this.key;
                    this.key = value;
                    OnPropertyChanged("Key", tmp, value);
                }
            }
        }

        /// <summary>
        /// Does nothing when Key is null. When isJoystickDirectionFunction is true, the text before
        /// the first space is kept as a prefix and the translation is appended: if the lookup for
        /// Key yields T, "rX Axis" becomes "rX T". Function must be non-null in that case for Split
        /// to run. When it is false, the whole text is replaced by the translation.
        /// </summary>
        public void UpdateTranslations(bool isJoystickDirectionFunction)
        {
            if (this.key != null)
            {
                var oldValue = this.function;
                if (isJoystickDirectionFunction)
                {
                    // Only the exact culture string "en-US" selects EnglishDictionary; every other
                    // culture, including "en-GB", reads OthersDictionary. First throws if no entry
                    // has this Key.
                    if (ApplicationSetting.GetApplicationSettingInstance().CurrentCulture == "en-US")
                    {
                        this.function = this.function.Split(' ')[0] + " " + ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == this.key).First().Value;
                    }
                    else
                    {
                        this.function = this.function.Split(' ')[0] + " " + ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == this.key).First().Value;
                    }
                }
                else
                {
                    if (ApplicationSetting.GetApplicationSettingInstance().CurrentCulture == "en-US")
                    {
                        this.function = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == this.key).First().Value;
                    }
                    else
                    {
                        this.function = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == this.key).First().Value;
                    }
                }
                // The field is written directly, bypassing the setter's equality check, so this
                // notification is raised even when the translated text is unchanged.
                OnPropertyChanged("Function", oldValue, this.function);
            }
        }
    }
}
