/*
 * Builds a fixed list of ten multimedia actions and tracks which one is selected. Each action is
 * labelled from the translation dictionary that the application's current culture picks. The
 * constructor fills the list and preselects its first entry. After a culture change,
 * UpdateTranslations relabels every entry in place by calling each item's own refresh. Both
 * properties raise old/new change notifications when replaced, and Compare treats two models as
 * equal when their selected entries show the same label.
 */
using Ixtelin.Welbevia.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Ixtelin.Welbevia.Model
{
    public class MultimediaModel : ObservableObjectModel, IBaseModel
    {
        /// <summary>
        /// The constructor adds ids 0 to 9 in insertion order, so each built entry's Id equals its
        /// index here. A list assigned through the property carries whatever ids it was given.
        /// </summary>
        private List<MultimediaFunction> multimediaFunctions;
        /// <summary>
        /// Starts as the first constructed entry, so it is non-null once construction finishes.
        /// </summary>
        private MultimediaFunction selectedFunction;
        /// <summary>
        /// Every entry reads the singleton settings instance. A key missing from the chosen
        /// dictionary makes First throw, and construction fails.
        /// </summary>
        public MultimediaModel()
        {

            multimediaFunctions = new List<MultimediaFunction>();
            // The culture is checked once. Both branches add the same ten keys in the same order
            // and differ only in which dictionary supplies the text.
            if(ApplicationSetting.GetApplicationSettingInstance().CurrentCulture == "en-US")
            {
                // Each label is lowered and then title-cased with the thread's culture, so a
                // dictionary value such as "MUTE ALL" is shown as "Mute All". Function is set
                // before Key in the initializer, which is harmless because Function's setter never
                // reads the key.
                multimediaFunctions.Add(new MultimediaFunction()
                {
                    Function = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Volume_Down").First().Value.ToLower()),
                    Id = 0,
                    Key = "Volume_Down"
                });
                multimediaFunctions.Add(new MultimediaFunction()
                {
                    Function = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Volume_Up").First().Value.ToLower()),
                    Id = 1,
                    Key = "Volume_Up"
                });
                multimediaFunctions.Add(new MultimediaFunction()
                {
                    Function = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Mute_Volume").First().Value.ToLower()),
                    Id = 2,
                    Key = "Mute_Volume"
                });
                multimediaFunctions.Add(new MultimediaFunction()
                {
                    Function = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Mic_Volume_Up").First().Value.ToLower()),
                    Id = 3,
                    Key = "Mic_Volume_Up"
                });
                multimediaFunctions.Add(new MultimediaFunction()
                {
                    Function = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Mic_Volume_Down").First().Value.ToLower()),
                    Id = 4,
                    Key = "Mic_Volume_Down"
                });
                multimediaFunctions.Add(new MultimediaFunction()
                {
                    Function = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Mute_Mic").First().Value.ToLower()),
                    Id = 5,
                    Key = "Mute_Mic"
                });
                multimediaFunctions.Add(new MultimediaFunction()
                {
                    Function = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Mute_All").First().Value.ToLower()),
                    Id = 6,
                    Key = "Mute_All"
                });
                multimediaFunctions.Add(new MultimediaFunction()
                {
                    Function = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Play_Pause").First().Value.ToLower()),
                    Id = 7,
                    Key = "Play_Pause"
                });
                multimediaFunctions.Add(new MultimediaFunction()
                {
                    Function = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Previous_Track").First().Value.ToLower()),
                    Id = 8,
                    Key = "Previous_Track"
                });
                multimediaFunctions.Add(new MultimediaFunction()
                {
                    Function = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Next_Track").First().Value.ToLower()),
                    Id = 9,
                    Key = "Next_Track"
                });
            }
            else
            {
                // Same keys and ids as the en-US branch, looked up in the dictionary used for
                // every other culture. Keeping the branches in step keeps each id meaning the same
                // action.
                multimediaFunctions.Add(new MultimediaFunction()
                {
                    Function = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Volume_Down").First().Value.ToLower()),
                    Id = 0,
                    Key = "Volume_Down"
                });
                multimediaFunctions.Add(new MultimediaFunction()
                {
                    Function = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Volume_Up").First().Value.ToLower()),
                    Id = 1,
                    Key = "Volume_Up"
                });
                multimediaFunctions.Add(new MultimediaFunction()
                {
                    Function = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Mute_Volume").First().Value.ToLower()),
                    Id = 2,
                    Key = "Mute_Volume"
                });
                multimediaFunctions.Add(new MultimediaFunction()
                {
                    Function = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Mic_Volume_Up").First().Value.ToLower()),
                    Id = 3,
                    Key = "Mic_Volume_Up"
                });
                multimediaFunctions.Add(new MultimediaFunction()
                {
                    Function = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Mic_Volume_Down").First().Value.ToLower()),
                    Id = 4,
                    Key = "Mic_Volume_Down"
                });
                multimediaFunctions.Add(new MultimediaFunction()
                {
                    Function = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Mute_Mic").First().Value.ToLower()),
                    Id = 5,
                    Key = "Mute_Mic"
                });
                multimediaFunctions.Add(new MultimediaFunction()
                {
                    Function = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Mute_All").First().Value.ToLower()),
                    Id = 6,
                    Key = "Mute_All"
                });
                multimediaFunctions.Add(new MultimediaFunction()
                {
                    Function = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Play_Pause").First().Value.ToLower()),
                    Id = 7,
                    Key = "Play_Pause"
                });
                multimediaFunctions.Add(new MultimediaFunction()
                {
                    Function = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Previous_Track").First().Value.ToLower()),
                    Id = 8,
                    Key = "Previous_Track"
                });
                multimediaFunctions.Add(new MultimediaFunction()
                {
                    Function = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Next_Track").First().Value.ToLower()),
                    Id = 9,
                    Key = "Next_Track"
                });
            }
            // Assigned to the field rather than the property, so no SelectedFunction notification
            // is raised during construction.
            selectedFunction = multimediaFunctions[0];
        }

        /// <summary>
        /// Relabels the existing items instead of rebuilding the list, so SelectedFunction still
        /// refers to a list member and bindings to an item receive its Function notification. Items
        /// with a null key keep their current label.
        /// </summary>
        public void UpdateTranslations()
        {
            foreach (var item in multimediaFunctions)
            {
                item.UpdateTranslations();
            }
        }

        public List<MultimediaFunction> MultimediaFunctions
        {
            set
            {
                // Reference comparison: assigning the same list instance does nothing, while a new
                // list with identical contents still notifies.
                if (multimediaFunctions != value)
                {
                    List<MultimediaFunction> oldValue = multimediaFunctions;
                    multimediaFunctions = value;
                    OnPropertyChanged("MultimediaFunctions", oldValue, value);
                }
            }
            get
            { return multimediaFunctions; }
        }

        public MultimediaFunction SelectedFunction
        {
            set
            {
                // Also a reference comparison. A MultimediaFunction that is not in
                // MultimediaFunctions is accepted as is.
                if (selectedFunction != value)
                {
                    MultimediaFunction oldValue = selectedFunction;
                    selectedFunction = value;
                    OnPropertyChanged("SelectedFunction", oldValue, value);
                }
            }
            get
            { return selectedFunction; }
        }

        /// <summary>
        /// Returns the runtime type, which for a derived instance is the subclass.
        /// </summary>
        public Type GetObjectType()
        {
            return this.GetType();
        }

        /// <summary>
        /// Equality rests only on the selected entry's displayed label, not its Id or Key. Two
        /// models selecting the same key therefore match only while both labels came from the same
        /// dictionary.
        /// </summary>
        public bool Compare(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            // The type test is exact, so a subclass instance never matches. SelectedFunction is
            // read on both sides, so each must be non-null.
            if ((obj.GetType() == typeof(MultimediaModel)) && (SelectedFunction.Function == (((MultimediaModel)obj).SelectedFunction.Function)))
            {
                return true;
            }
            return false;
        }
    }
}
