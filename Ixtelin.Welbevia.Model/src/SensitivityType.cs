/*
 * Represents one sensitivity action as display text (Type), a numeric TypeId, a lookup Key and an
 * IsSelectable flag, each raising a change notification when its value changes. UpdateTranslations
 * re-reads the display text for Key from the English or other-language dictionary chosen by
 * CurrentCulture. Keeping Key lets a type be retranslated after a language change.
 */
using Ixtelin.Welbevia.Common;
using System.Linq;
using System.Threading;

namespace Ixtelin.Welbevia.Model
{
    public class SensitivityType : ObservableObjectModel
    {
        #region << Private Fields >>

        private string type;
        private int typeId;
        private bool isSelectable;
        private string key;
        #endregion << Private Fields >>

        #region << Public Properties >>

        /// <summary>
        /// Gets or sets the stage type i.e. DPI Clutch, Stage Up, Stage Down, etc
        /// </summary>
        public string Type {
            get { return type; }
            set {
                if (type != value) {
                    var tempValue = type;
                    this.type = value;
                    OnPropertyChanged("Type", tempValue, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the type ID for the stage
        /// </summary>
        public int TypeId {
            get { return typeId; }
            set {
                if (typeId != value) {
                    var tempValue = typeId;
                    this.typeId = value;
                    OnPropertyChanged("TypeId", tempValue, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the stage is selectable or not
        /// </summary>
        public bool IsSelectable {
            get { return isSelectable; }
            set {
                if (isSelectable != value) {
                    var tempValue = isSelectable;
                    this.isSelectable = value;
                    OnPropertyChanged("IsSelectable", tempValue, value);
                }
            }
        }

        public string Key {
            get { return key; }
            set {
                if (key != value) {
                    var tempValue = key;
                    this.key = value;
                    OnPropertyChanged("Key", tempValue, value);
                }
            }
        }

        /// <summary>
        /// Does nothing when Key is null. The new text is lower-cased and title-cased the same way
        /// as the lists built in SensitivityModel, and First throws if the dictionary lacks the
        /// key.
        /// </summary>
        public void UpdateTranslations() {
            if (key != null) {
                string temp = type;
                if (ApplicationSetting.GetApplicationSettingInstance().CurrentCulture == "en-US") {
                    type = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == key).First().Value.ToLower());
                }
                else {
                    type = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == key).First().Value.ToLower());
                }
                // The field is written and the notification raised by hand, so a "Type"
                // notification fires even when the text did not change, unlike through the Type
                // setter.
                OnPropertyChanged("Type", temp, type);
            }
        }

        #endregion << Public Properties >>

        #region << Constructors >>

        public SensitivityType()
        {
            // New types start selectable. The field is set directly, so no notification is raised.
            this.isSelectable = true;
        }

        #endregion << Constructors >>

        #region << Functions >>

        /// <summary>
        /// Formats as text then id: Type "Stage Up" with TypeId 1 gives "Stage Up (1)".
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0} ({1})", Type, TypeId);
        }

        #endregion
    }
}
