/*
 * Holds sensitivity settings: a list of translated SensitivityType entries, the selected entry, a
 * SensitivityStagesModel and a StageModel. The constructor fills the list with six entries and
 * selects the first. SetSensitivityTypesForScroll later replaces them in place with a four-entry
 * subset and picks a selection by matching display text. Each entry's text comes from the English
 * or the other-language dictionary of the ApplicationSetting instance, chosen by whether
 * CurrentCulture is "en-US", and UpdateTranslations reloads that text. Compare treats two models
 * as equal when their selected entries show the same text.
 */
#region << Using >>

using Ixtelin.Welbevia.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

#endregion

namespace Ixtelin.Welbevia.Model {
    /// <summary>
    /// Property setters raise a change notification only when the new value differs. For the list
    /// and model properties that test is by reference, so changing the existing list or objects
    /// raises nothing here.
    /// </summary>
    public class SensitivityModel : ObservableObjectModel, IBaseModel {
        #region << Private Fields >>

        /// <summary>
        /// SetSensitivityTypesForScroll reuses this list instance, clearing and refilling it rather
        /// than assigning a new one.
        /// </summary>
        private List<SensitivityType> sensitivityTypes;

        /// <summary>
        /// The constructor and SetSensitivityTypesForScroll set this to an item of
        /// sensitivityTypes, so it shares that item's translated text.
        /// </summary>
        private SensitivityType selectedType;
        private SensitivityStagesModel sensitivityStages;
        private StageModel stage;

        #endregion << Private Fields >>

        #region << Public Properties >>

        /// <summary>
        /// Gets or sets all the attributes of the SensitivityStages object
        /// </summary>
        public SensitivityStagesModel SensitivityStages {
            get { return sensitivityStages; }
            set {
                if (sensitivityStages != value) {
                    // The previous value is captured before the field changes so the notification
                    // can carry both the old and the new value.
                    var tempValue = sensitivityStages;
                    this.sensitivityStages = value;
                    OnPropertyChanged("SensitivityStages", tempValue, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets all the attribute of the Stage object
        /// </summary>
        public StageModel Stage {
            get { return stage; }
            set {
                if (stage != value) {
                    var tempValue = stage;
                    this.stage = value;
                    OnPropertyChanged("Stage", tempValue, value);
                }
            }
        }

        public List<SensitivityType> SensitivityTypes {
            get { return sensitivityTypes; }
            set {
                if (sensitivityTypes != value) {
                    var tempValue = sensitivityTypes;
                    this.sensitivityTypes = value;
                    OnPropertyChanged("SensitivityTypes", tempValue, value);
                }
            }
        }

        public SensitivityType SelectedType {
            get { return selectedType; }
            set {
                if (selectedType != value) {
                    var tempValue = selectedType;
                    this.selectedType = value;
                    OnPropertyChanged("SelectedType", tempValue, value);
                }
            }
        }

        #endregion << Public Properties >>

        #region << Constructors >>

        /// <summary>
        /// Fields are assigned directly, so no change notifications are raised while the object is
        /// built.
        /// </summary>
        public SensitivityModel() {
            sensitivityStages = new SensitivityStagesModel();
            stage = new StageModel();
            sensitivityTypes = new List<SensitivityType>();

            // The culture name is compared as an exact string: only "en-US" reads
            // EnglishDictionary, and every other value, including "en-GB", reads OthersDictionary.
            if (ApplicationSetting.GetApplicationSettingInstance().CurrentCulture == "en-US") {
                // Each entry's text is the first dictionary entry whose Key matches, lower-cased
                // and then title-cased with the current thread culture, so a value "SENSITIVITY
                // CLUTCH" becomes "Sensitivity Clutch". First throws InvalidOperationException if
                // a key is absent, so the dictionary in use must hold all six keys. TypeId runs
                // from 0 to 5 in list order, and Key keeps the lookup key for later retranslation.
                sensitivityTypes.Add(new SensitivityType { Type = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Sensitivity_Clutch").First().Value.ToLower()), TypeId = 0, Key = "Sensitivity_Clutch" });
                sensitivityTypes.Add(new SensitivityType { Type = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Sensitivity_Stage_Up").First().Value.ToLower()), TypeId = 1, Key = "Sensitivity_Stage_Up" });
                sensitivityTypes.Add(new SensitivityType { Type = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Sensitivity_Stage_Down").First().Value.ToLower()), TypeId = 2, Key = "Sensitivity_Stage_Down" });
                sensitivityTypes.Add(new SensitivityType { Type = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "On_The_Fly_Sensitivity").First().Value.ToLower()), TypeId = 3, Key = "On_The_Fly_Sensitivity" });
                sensitivityTypes.Add(new SensitivityType { Type = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Cycle_Up_Sensitivity_Stages").First().Value.ToLower()), TypeId = 4, Key = "Cycle_Up_Sensitivity_Stages" });
                sensitivityTypes.Add(new SensitivityType { Type = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Cycle_Down_Sensitivity_Stages").First().Value.ToLower()), TypeId = 5, Key = "Cycle_Down_Sensitivity_Stages" });
            }
            else {
                // Builds the same six entries from OthersDictionary, in the same order and with
                // the same TypeId values.
                sensitivityTypes.Add(new SensitivityType { Type = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Sensitivity_Clutch").First().Value.ToLower()), TypeId = 0, Key = "Sensitivity_Clutch" });
                sensitivityTypes.Add(new SensitivityType { Type = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Sensitivity_Stage_Up").First().Value.ToLower()), TypeId = 1, Key = "Sensitivity_Stage_Up" });
                sensitivityTypes.Add(new SensitivityType { Type = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Sensitivity_Stage_Down").First().Value.ToLower()), TypeId = 2, Key = "Sensitivity_Stage_Down" });
                sensitivityTypes.Add(new SensitivityType { Type = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "On_The_Fly_Sensitivity").First().Value.ToLower()), TypeId = 3, Key = "On_The_Fly_Sensitivity" });
                sensitivityTypes.Add(new SensitivityType { Type = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Cycle_Up_Sensitivity_Stages").First().Value.ToLower()), TypeId = 4, Key = "Cycle_Up_Sensitivity_Stages" });
                sensitivityTypes.Add(new SensitivityType { Type = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Cycle_Down_Sensitivity_Stages").First().Value.ToLower()), TypeId = 5, Key = "Cycle_Down_Sensitivity_Stages" });
            }

            // The default selection is the Sensitivity_Clutch entry with TypeId 0. It is set
            // through the field, so no SelectedType notification fires.
            selectedType = sensitivityTypes[0];
        }

        /// <summary>
        /// Rebuilds the list for a scroll assignment and selects the entry whose display text
        /// equals assignedType. Only Stage Up, Stage Down, Cycle Up and Cycle Down are offered,
        /// with TypeIds 1, 2, 4 and 5. The clutch (0) and on-the-fly (3) entries are left out.
        /// </summary>
        public void SetSensitivityTypesForScroll(string assignedType) {
            // Clearing keeps the same list instance, so anyone holding SensitivityTypes sees the
            // new contents. List raises no collection notification and the property setter is
            // bypassed, so no SensitivityTypes change is announced.
            sensitivityTypes.Clear();

            // The four entries use the same dictionary choice and text formatting as the
            // constructor. They keep their original TypeId values rather than being renumbered.
            if (ApplicationSetting.GetApplicationSettingInstance().CurrentCulture == "en-US") {
                sensitivityTypes.Add(new SensitivityType { Type = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Sensitivity_Stage_Up").First().Value.ToLower()), TypeId = 1, Key = "Sensitivity_Stage_Up" });
                sensitivityTypes.Add(new SensitivityType { Type = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Sensitivity_Stage_Down").First().Value.ToLower()), TypeId = 2, Key = "Sensitivity_Stage_Down" });
                sensitivityTypes.Add(new SensitivityType { Type = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Cycle_Up_Sensitivity_Stages").First().Value.ToLower()), TypeId = 4, Key = "Cycle_Up_Sensitivity_Stages" });
                sensitivityTypes.Add(new SensitivityType { Type = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Cycle_Down_Sensitivity_Stages").First().Value.ToLower()), TypeId = 5, Key = "Cycle_Down_Sensitivity_Stages" });
            }
            else {
                sensitivityTypes.Add(new SensitivityType { Type = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Sensitivity_Stage_Up").First().Value.ToLower()), TypeId = 1, Key = "Sensitivity_Stage_Up" });
                sensitivityTypes.Add(new SensitivityType { Type = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Sensitivity_Stage_Down").First().Value.ToLower()), TypeId = 2, Key = "Sensitivity_Stage_Down" });
                sensitivityTypes.Add(new SensitivityType { Type = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Cycle_Up_Sensitivity_Stages").First().Value.ToLower()), TypeId = 4, Key = "Cycle_Up_Sensitivity_Stages" });
                sensitivityTypes.Add(new SensitivityType { Type = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Cycle_Down_Sensitivity_Stages").First().Value.ToLower()), TypeId = 5, Key = "Cycle_Down_Sensitivity_Stages" });
            }

            // Matching uses the translated Type text, not Key or TypeId, with ordinal
            // case-sensitive Equals, so assignedType must be text in the current language. A null
            // assignedType matches nothing.
            selectedType = sensitivityTypes.Where(p => p.Type.Equals(assignedType)).FirstOrDefault();

            // When no entry matches, the first one becomes the selection: Sensitivity_Stage_Up
            // with TypeId 1. The field is set directly, so no SelectedType notification is raised.
            if(selectedType == null && sensitivityTypes.Count > 0) {
                selectedType = sensitivityTypes.FirstOrDefault();
            }
        }

        /// <summary>
        /// Refreshes each list entry's text from its Key for the current culture. When SelectedType
        /// is one of these items, its text changes too, since it is the same object.
        /// </summary>
        public void UpdateTranslations() {
            foreach (var item in sensitivityTypes) {
                item.UpdateTranslations();
            }
        }
        #endregion << Constructors >>

        #region IBaseModel implementation

        /// <summary>
        /// Gets the implementing object type
        /// </summary>
        /// <returns>The implementing object type</returns>
        public Type GetObjectType() {
            return this.GetType();
        }

        /// <summary>
        /// Compares the implementing object instance to another instance
        /// </summary>
        /// <param name="obj">The instance to compare the implementing object to</param>
        /// <returns>FALSE - the objects are different
        ///          TRUE - the objects are identical in value
        /// </returns>
        public bool Compare(object obj) {
            // A null argument is never equal.
            if (obj == null) {
                return false;
            }

            // The type check is exact, so instances of a derived class never compare equal. Only
            // the selected entry's display text is compared, using string ==, while Stage,
            // SensitivityStages and the list are ignored. Both instances need a non-null
            // SelectedType.
            if (obj.GetType() == typeof(SensitivityModel) && SelectedType.Type == ((SensitivityModel)obj).SelectedType.Type) {
                return true;
            }
            else {
                return false;
            }
        }

        #endregion IBaseModel implementation
    }
}
