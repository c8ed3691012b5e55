/*
 * Gathers the state for configuring macros: the available Macro list, the new and selected macro,
 * a repeat count and four playback options. The constructor fills those options in a fixed order
 * with Ids 0 to 3, selects the first one and sets the repeat count to 2. Each option's display
 * text comes from ApplicationSetting's EnglishDictionary when the current culture is exactly
 * "en-US", and from OthersDictionary otherwise. UpdateTranslations asks every option to look its
 * text up again by Key, so the Key values set here must exist in both dictionaries. Compare judges
 * two models equal by their selected macro alone.
 */
namespace Ixtelin.Welbevia.Model
{
    using Contract.MacroLib;
    using Ixtelin.Welbevia.Common;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    public class MacrosConfigrationModel : ObservableObjectModel, IBaseModel
    {
        public MacrosConfigrationModel()
        {
            availableMacros = new List<Macro>();
            playbackOptions = new ObservableCollection<PlaybackOption>();
            // This is an exact string match, so any other culture, such as "en-GB", takes the
            // OthersDictionary branch.
            if (ApplicationSetting.GetApplicationSettingInstance().CurrentCulture == "en-US")
            {
                // Each option's Id equals its index in the collection, for example Id 2 at index
                // 2. The Key is stored so the text can be looked up again later. If the dictionary
                // has no entry for a key, First throws InvalidOperationException and construction
                // fails.
                playbackOptions.Add(new PlaybackOption
                {
                    Option = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Play_once").First().Value,
                    Id = 0,
                    Key = "Play_once"
                });
                playbackOptions.Add(
                    new PlaybackOption
                    {
                        Option = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Play_multiple_times").First().Value,
                        Id = 1,
                        Key = "Play_multiple_times"

                    });
                playbackOptions.Add(new PlaybackOption
                {
                    Option = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Toggle_continuous_playback").First().Value,
                    Id = 2,
                    Key = "Toggle_continuous_playback"
                });
                playbackOptions.Add(new PlaybackOption
                {
                    Option = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Play_while_assigned_key").First().Value,
                    Id = 3,
                    Key = "Play_while_assigned_key"
                });
            }
            else
            {
                // These are the same four keys and Ids in the same order; only the source
                // dictionary differs, so the Id-to-index match holds in both branches.
                playbackOptions.Add(new PlaybackOption
                {
                    Option = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Play_once").First().Value,
                    Id = 0,
                    Key = "Play_once"

                });
                playbackOptions.Add(
                    new PlaybackOption
                    {
                        Option = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Play_multiple_times").First().Value,
                        Id = 1,
                        Key = "Play_multiple_times"
                    });
                playbackOptions.Add(new PlaybackOption
                {
                    Option = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Toggle_continuous_playback").First().Value,
                    Id = 2,
                    Key = "Toggle_continuous_playback"
                });
                playbackOptions.Add(new PlaybackOption
                {
                    Option = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Play_while_assigned_key").First().Value,
                    Id = 3,
                    Key = "Play_while_assigned_key"
                });
            }
            // Index 0 is "Play_once". Assigning the field directly sets the initial selection
            // without raising a change notification.
            selectedPlybackOption = playbackOptions[0];
            // The repeat count starts at 2 while the selected option is "Play_once".
            repeatCount = 2;
        }

        /// <summary>
        /// Each option decides the culture itself, so calling this after the culture changes
        /// switches the text of every option currently in PlaybackOptions, including options from a
        /// collection assigned later.
        /// </summary>
        public void UpdateTranslations()
        {
            foreach (var item in playbackOptions)
            {
                item.UpdateTranslations();
            }
        }

        /// <summary>
        /// This is a plain List, so adding or removing macros raises no notification; only
        /// assigning a new list through AvailableMacros does.
        /// </summary>
        List<Macro> availableMacros;
        public List<Macro> AvailableMacros
        {
            get { return availableMacros; }
            set
            {
                if (availableMacros != value)
                {
                    var oldval = availableMacros;
                    availableMacros = value;
                    OnPropertyChanged("AvailableMacros", oldval, value);
                }
            }
        }

        ObservableCollection<PlaybackOption> playbackOptions;
        public ObservableCollection<PlaybackOption> PlaybackOptions
        {
            get { return playbackOptions; }
            set
            {
                if (playbackOptions != value)
                {
                    var oldVal = playbackOptions;
                    playbackOptions = value;
                    OnPropertyChanged("PlaybackOptions", oldVal, value);
                }
            }
        }

        int repeatCount;
        public int RepeatCount
        {
            get { return repeatCount; }
            set
            {
                if (repeatCount != value)
                {
                    var oldVal = repeatCount;
                    repeatCount = value;
                    OnPropertyChanged("RepeatCount", oldVal, value);
                }
            }
        }


        /// <summary>
        /// newMacro and selectedMacro start as null.
        /// </summary>
        Macro newMacro;
        public Macro NewMacro
        {
            get { return newMacro; }
            set
            {
                if (newMacro != value)
                {
                    var oldval = newMacro;
                    newMacro = value;
                    OnPropertyChanged("NewMacro", oldval, value);
                }
            }
        }

        Macro selectedMacro;
        public Macro SelectedMacro
        {
            get { return selectedMacro; }
            set
            {
                // This uses the == operator of Macro. Reassigning the same reference does not
                // notify.
                if (selectedMacro != value)
                {
                    var oldval = selectedMacro;
                    selectedMacro = value;
                    OnPropertyChanged("SelectedMacro", oldval, value);
                }
            }
        }

        /// <summary>
        /// The spelling "Plybck" in this field and its property is used as is, including the
        /// notification name "SelectedPlybackOption".
        /// </summary>
        PlaybackOption selectedPlybackOption;
        public PlaybackOption SelectedPlybackOption
        {
            get { return selectedPlybackOption; }
            set
            {
                if (selectedPlybackOption != value)
                {
                    var oldVal = selectedPlybackOption;
                    selectedPlybackOption = value;
                    OnPropertyChanged("SelectedPlybackOption", oldVal, value);
                }
            }
        }

        /// <summary>
        /// Returns the runtime type, which is a subclass's type when called on a derived instance.
        /// </summary>
        public Type GetObjectType()
        {
            return GetType();
        }

        /// <summary>
        /// Returns false for null. Any other object is cast, so a non-null argument of another type
        /// throws InvalidCastException. Two models whose selectedMacro are both null compare equal.
        /// The repeat count, playback option and macro lists are ignored, so two models that differ
        /// only in RepeatCount still return true.
        /// </summary>
        public bool Compare(object obj)
        {
            if (obj == null)
                return false;

            if (this.selectedMacro == ((MacrosConfigrationModel)obj).selectedMacro)
                return true;

            return false;

        }
    }
}
