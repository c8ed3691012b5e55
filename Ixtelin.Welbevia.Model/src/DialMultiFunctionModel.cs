/*
 * Builds the set of dial modes and the button-to-action mappings each mode offers. The constructor
 * first fills a list of DialMultiFunction entries, whose display names come from one of two string
 * dictionaries chosen by the application culture. It then fills a dictionary of mapping-detail
 * lists keyed by integers, and finally selects the first mode. The Id of every mode in the list is
 * also a key in that dictionary, which is how a selected mode finds its mappings. Each mapping
 * detail implements IDialMultiFunctionModel, so one list can hold multimedia, mouse and Windows
 * shortcut entries.
 */
using Contract.MappingsLib;
using Ixtelin.Welbevia.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtelin.Welbevia.Model
{
    /// <summary>
    /// Common shape of the three mapping-detail classes, so a single
    /// List&lt;IDialMultiFunctionModel&gt; can mix them. The typed DialAssignment is not part of
    /// it, so a reader of the list has to cast to the concrete class to get the action.
    /// </summary>
    public interface IDialMultiFunctionModel
    {
        string DialFunctionKey { get; set; }
        string DialFunctionName { get; set; }
        MappingGroup MappingGroup { get; set; }
        AssignmentType AssignmentType { get; set; }
    }

    /// <summary>
    /// Mapping of one dial button to a multimedia action. MappingGroup and AssignmentType start as
    /// Multimedia, so object initializers only need to set the key, the name and the action.
    /// </summary>
    public class MultiMediaFunctionMappingDetails : IDialMultiFunctionModel
    {        
        public string DialFunctionKey { get; set; }

        public string DialFunctionName { get; set; }

        /// <summary>
        /// Returns a new group object on every call rather than a shared one.
        /// </summary>
        public MultimediaGroup GetGroupType() { return new MultimediaGroup(); }

        public MappingGroup MappingGroup { get; set; } = MappingGroup.Multimedia;

        public AssignmentType AssignmentType { get; set; } = AssignmentType.Multimedia;

        /// <summary>
        /// Default action when an initializer leaves DialAssignment unset; every entry built in
        /// this file sets it explicitly.
        /// </summary>
        public MultimediaAssignment DialAssignment { get; set; } = MultimediaAssignment.VolumeDown;
    }

    /// <summary>
    /// Mouse counterpart of the multimedia details, with both group fields defaulting to Mouse.
    /// </summary>
    public class MouseFunctionMappingDetails : IDialMultiFunctionModel
    {
        public string DialFunctionKey { get; set; }

        public string DialFunctionName { get; set; }

        public MouseGroup GetGroupType() { return new MouseGroup(); }

        public MappingGroup MappingGroup { get; set; } = MappingGroup.Mouse;

        public AssignmentType AssignmentType { get; set; } = AssignmentType.Mouse;
        
        /// <summary>
        /// Default action when an initializer leaves DialAssignment unset.
        /// </summary>
        public MouseAssignment DialAssignment { get; set; } = MouseAssignment.ScrollDown;
    }

    /// <summary>
    /// Windows shortcut counterpart; note that MappingGroup defaults to Win8Shortcuts while
    /// AssignmentType defaults to WindowsShortcuts.
    /// </summary>
    public class WindowsShortcutFunctionMappingDetails : IDialMultiFunctionModel
    {
        public string DialFunctionKey { get; set; }

        public string DialFunctionName { get; set; }

        public WindowsShortcutGroup GetGroupType() { return new WindowsShortcutGroup(); }

        public MappingGroup MappingGroup { get; set; } = MappingGroup.Win8Shortcuts;

        public AssignmentType AssignmentType { get; set; } = AssignmentType.WindowsShortcuts;

        /// <summary>
        /// No initializer, so an unset value is the enum's zero value.
        /// </summary>
        public WindowsShortcutAssignment DialAssignment { get; set; }
    }

    /// <summary>
    /// One selectable dial mode: a display text plus the Id used as the key into
    /// DialMultiFunctionsDetails.
    /// </summary>
    public class DialMultiFunction : ObservableObjectModel
    {
        string function;
        public string Function
        {
            get { return function; }
            // Keeps the old value in temp before overwriting the field, so the notification
            // carries both old and new; assigning an equal string raises nothing.
            set { if (function != value) { var temp = function; function = value; OnPropertyChanged(nameof(Function), temp, value); } }
        }

        int id;
        public int Id
        {
            get { return id; }
            // Raises a change only when the value actually differs.
            set { if (id != value) { var temp = id; id = value; OnPropertyChanged("id", temp, value); } }
        }
    }

    /// <summary>
    /// Holds the mode list, the current selection and the per-mode mapping lists for the dial.
    /// </summary>
    public class DialMultiFunctionModel : ObservableObjectModel, IBaseModel
    {
        /// <summary>
        /// Order matters: the list must exist before the names are added, and the selection is
        /// taken only after the list is filled. The details dictionary is created by its field
        /// initializer, which runs before this body.
        /// </summary>
        public DialMultiFunctionModel ()
        {
            _dialMultiFunctions = new List<DialMultiFunction>();

            InitializeDialMultiFunctionName();
            InitializeDialMultiFunctionInDetail();

            // Picks the first mode (Id 0) by writing the field directly, so no change notification
            // is raised during construction.
            selectedFunction = _dialMultiFunctions.FirstOrDefault();
        }

        /// <summary>
        /// Adds seven modes with Ids 0, 1, 2, 3, 6, 7 and 8. Each name is the dictionary value for
        /// a fixed key, lower-cased and then title-cased with the current thread's culture; for
        /// example a stored value of "SCROLL UP/DOWN" becomes "scroll up/down" and then "Scroll
        /// Up/Down".
        /// </summary>
        void InitializeDialMultiFunctionName()
        {
            // An exact, case-sensitive string match: only "en-US" reads EnglishDictionary, and any
            // other culture string, including null, falls to OthersDictionary.
            if (ApplicationSetting.GetApplicationSettingInstance().CurrentCulture == "en-US")
            {
                // First() throws InvalidOperationException if the key is absent from the
                // dictionary, which would abort construction of the whole model.
                _dialMultiFunctions.Add(new DialMultiFunction()
                {
                    Function = System.Threading.Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase((ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Volume").First().Value.ToLower())),
                    Id = 0
                });

                _dialMultiFunctions.Add(new DialMultiFunction()
                {
                    Function = System.Threading.Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase((ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x=>x.Key== "Microphone").First().Value.ToLower())),
                    Id = 1
                });

                _dialMultiFunctions.Add(new DialMultiFunction()
                {
                    Function = System.Threading.Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase((ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Multi_Media").First().Value.ToLower())),
                    Id = 2
                });

                _dialMultiFunctions.Add(new DialMultiFunction()
                {
                    Function = System.Threading.Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase((ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Scroll_Up_Down").First().Value.ToLower())),
                    Id = 3
                });

                // Ids jump from 3 to 6 here; they need not be contiguous, because they are used as
                // dictionary keys, not as list positions.
                _dialMultiFunctions.Add(new DialMultiFunction()
                {
                    Function = System.Threading.Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase((ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Switch_Apps").First().Value.ToLower())),
                    Id = 6
                });

                _dialMultiFunctions.Add(new DialMultiFunction()
                {
                    Function = System.Threading.Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase((ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Windows_Zoom").First().Value.ToLower())),
                    Id = 7
                });

                _dialMultiFunctions.Add(new DialMultiFunction()
                {
                    Function = System.Threading.Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase((ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Office_Zoom").First().Value.ToLower())),
                    Id = 8
                });
            }
            else
            {
                // Same keys and Ids as the English branch, so both cultures produce identical Ids
                // in the same order and only the display text differs.
                _dialMultiFunctions.Add(new DialMultiFunction()
                {
                    Function = System.Threading.Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase((ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x=>x.Key=="Volume").First().Value.ToLower())),
                    Id = 0
                });

                _dialMultiFunctions.Add(new DialMultiFunction()
                {
                    Function = System.Threading.Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase((ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Microphone").First().Value.ToLower())),
                    Id = 1
                });

                _dialMultiFunctions.Add(new DialMultiFunction()
                {
                    Function = System.Threading.Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase((ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Multi_Media").First().Value.ToLower())),
                    Id = 2
                });

                _dialMultiFunctions.Add(new DialMultiFunction()
                {
                    Function = System.Threading.Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase((ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Scroll_Up_Down").First().Value.ToLower())),
                    Id = 3
                });

                _dialMultiFunctions.Add(new DialMultiFunction()
                {
                    Function = System.Threading.Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase((ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Switch_Apps").First().Value.ToLower())),
                    Id = 6
                });

                _dialMultiFunctions.Add(new DialMultiFunction()
                {
                    Function = System.Threading.Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase((ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Windows_Zoom").First().Value.ToLower())),
                    Id = 7
                });

                _dialMultiFunctions.Add(new DialMultiFunction()
                {
                    Function = System.Threading.Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase((ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Office_Zoom").First().Value.ToLower())),
                    Id = 8
                });
            }

        }

        /// <summary>
        /// Fills the mapping lists by key, one list per mode Id. Each entry ties a button key
        /// string from ButtonKeyType to an action, and uses the action's enum member name as
        /// DialFunctionName. Because it uses the indexer, calling it again replaces the lists
        /// instead of throwing on duplicate keys.
        /// </summary>
        public void InitializeDialMultiFunctionInDetail()
        {
            // Mode 0 spreads three actions over F13, F14 and F15, so each button within a mode
            // maps to exactly one action.
            _dialMultiFunctionsDetails[0] = new List<IDialMultiFunctionModel>()
            {
                new MultiMediaFunctionMappingDetails
                {
                    // ToString on an enum yields the member name, so here the name is
                    // "VolumeDown".
                    DialFunctionKey = ((ButtonKeyType.KeyF13)).GetStringValue(),
                    DialFunctionName = (MultimediaAssignment.VolumeDown).ToString(),
                    DialAssignment = MultimediaAssignment.VolumeDown,
                },

                new MultiMediaFunctionMappingDetails
                {
                    DialFunctionKey = ((ButtonKeyType.KeyF14)).GetStringValue(),
                    DialFunctionName = (MultimediaAssignment.VolumeUp).ToString(),
                    DialAssignment = MultimediaAssignment.VolumeUp,
                },

                new MultiMediaFunctionMappingDetails
                {
                    DialFunctionKey = ((ButtonKeyType.KeyF15)).GetStringValue(),
                    DialFunctionName = (MultimediaAssignment.MuteVolume).ToString(),
                    DialAssignment = MultimediaAssignment.MuteVolume,
                }
            };

            // Mode 1 reuses the same three buttons with microphone actions; the button keys repeat
            // across modes and only become unique together with the mode key.
            _dialMultiFunctionsDetails[1] = new List<IDialMultiFunctionModel>()
            {
                new MultiMediaFunctionMappingDetails
                {
                    DialFunctionKey = ((ButtonKeyType.KeyF13)).GetStringValue(),
                    DialFunctionName = (MultimediaAssignment.MuteMic).ToString(),
                    DialAssignment = MultimediaAssignment.MuteMic,
                },

                new MultiMediaFunctionMappingDetails
                {
                    DialFunctionKey = ((ButtonKeyType.KeyF14)).GetStringValue(),
                    DialFunctionName = (MultimediaAssignment.MicVolumeUp).ToString(),
                    DialAssignment = MultimediaAssignment.MicVolumeUp,
                },

                new MultiMediaFunctionMappingDetails
                {
                    DialFunctionKey = ((ButtonKeyType.KeyF15)).GetStringValue(),
                    DialFunctionName = (MultimediaAssignment.MicVolumeDown).ToString(),
                    DialAssignment = MultimediaAssignment.MicVolumeDown,
                }
            };


            // Mode 2 uses the multimedia type for brightness and playback actions.
            _dialMultiFunctionsDetails[2] = new List<IDialMultiFunctionModel>()
            {
                new MultiMediaFunctionMappingDetails
                {
                    DialFunctionKey = ((ButtonKeyType.KeyF13)).GetStringValue(),
                    DialFunctionName = (MultimediaAssignment.BrightnessUp).ToString(),
                    DialAssignment = MultimediaAssignment.BrightnessUp,
                },

                new MultiMediaFunctionMappingDetails
                {
                    DialFunctionKey = ((ButtonKeyType.KeyF14)).GetStringValue(),
                    DialFunctionName = (MultimediaAssignment.Play).ToString(),
                    DialAssignment = MultimediaAssignment.Play,
                },

                new MultiMediaFunctionMappingDetails
                {
                    DialFunctionKey = ((ButtonKeyType.KeyF15)).GetStringValue(),
                    DialFunctionName = (MultimediaAssignment.BrightnessDown).ToString(),
                    DialAssignment = MultimediaAssignment.BrightnessDown,
                }
            };

            // Mode 3 switches to mouse details, so this list holds MouseFunctionMappingDetails
            // while keys 0 to 2 hold multimedia ones.
            _dialMultiFunctionsDetails[3] = new List<IDialMultiFunctionModel>()
            {
                new MouseFunctionMappingDetails
                {
                    DialFunctionKey = ((ButtonKeyType.KeyF13)).GetStringValue(),
                    DialFunctionName = (MouseAssignment.ScrollLeft).ToString(),
                    DialAssignment = MouseAssignment.ScrollLeft,
                },

                new MouseFunctionMappingDetails
                {
                    DialFunctionKey = ((ButtonKeyType.KeyF14)).GetStringValue(),
                    DialFunctionName = (MouseAssignment.ScrollDown).ToString(),
                    DialAssignment = MouseAssignment.ScrollDown,
                },

                new MouseFunctionMappingDetails
                {
                    DialFunctionKey = ((ButtonKeyType.KeyF15)).GetStringValue(),
                    DialFunctionName = (MouseAssignment.ScrollRight).ToString(),
                    DialAssignment = MouseAssignment.ScrollRight,
                }
            };
            
            // Key 4 has the same three mouse mappings as key 3; no entry in the mode list has Id
            // 4, so the selection path never reaches it.
            _dialMultiFunctionsDetails[4] = new List<IDialMultiFunctionModel>()
            {
                new MouseFunctionMappingDetails
                {
                    DialFunctionKey = ((ButtonKeyType.KeyF13)).GetStringValue(),
                    DialFunctionName = (MouseAssignment.ScrollLeft).ToString(),
                    DialAssignment = MouseAssignment.ScrollLeft,
                },

                new MouseFunctionMappingDetails
                {
                    DialFunctionKey = ((ButtonKeyType.KeyF14)).GetStringValue(),
                    DialFunctionName = (MouseAssignment.ScrollDown).ToString(),
                    DialAssignment = MouseAssignment.ScrollDown,
                },

                new MouseFunctionMappingDetails
                {
                    DialFunctionKey = ((ButtonKeyType.KeyF15)).GetStringValue(),
                    DialFunctionName = (MouseAssignment.ScrollRight).ToString(),
                    DialAssignment = MouseAssignment.ScrollRight,
                }
            };
          
            // Mode 6 maps a single button, F14; F13 and F15 have no entry in this list.
            _dialMultiFunctionsDetails[6] = new List<IDialMultiFunctionModel>()
            {
                new WindowsShortcutFunctionMappingDetails
                {
                    DialFunctionKey = ((ButtonKeyType.KeyF14)).GetStringValue(),
                    DialFunctionName = (WindowsShortcutAssignment.SwitchApps).ToString(),
                    DialAssignment = WindowsShortcutAssignment.SwitchApps,
                }
            };

            // Modes 7 and 8 use only F13 and F15, leaving F14 unmapped.
            _dialMultiFunctionsDetails[7] = new List<IDialMultiFunctionModel>()
            {
                new WindowsShortcutFunctionMappingDetails
                {
                    DialFunctionKey = ((ButtonKeyType.KeyF13)).GetStringValue(),
                    DialFunctionName = (WindowsShortcutAssignment.ZoomIn).ToString(),
                    DialAssignment = WindowsShortcutAssignment.ZoomIn,
                },
                new WindowsShortcutFunctionMappingDetails
                {
                    DialFunctionKey = ((ButtonKeyType.KeyF15)).GetStringValue(),
                    DialFunctionName = (WindowsShortcutAssignment.ZoomOut).ToString(),
                    DialAssignment = WindowsShortcutAssignment.ZoomOut,
                }
            };
            
            _dialMultiFunctionsDetails[8] = new List<IDialMultiFunctionModel>()
            {
                new WindowsShortcutFunctionMappingDetails
                {
                    DialFunctionKey = ((ButtonKeyType.KeyF13)).GetStringValue(),
                    DialFunctionName = (WindowsShortcutAssignment.OfficeZoomIn).ToString(),
                    DialAssignment = WindowsShortcutAssignment.OfficeZoomIn,
                },
                new WindowsShortcutFunctionMappingDetails
                {
                    DialFunctionKey = (ButtonKeyType.KeyF15).GetStringValue(),
                    DialFunctionName = (WindowsShortcutAssignment.OfficeZoomOut).ToString(),
                    DialAssignment = WindowsShortcutAssignment.OfficeZoomOut,
                }
            };
        }

        /// <summary>
        /// Backing list of modes; the constructor fills it, and the setter can swap in a whole new
        /// list.
        /// </summary>
        private List<DialMultiFunction> _dialMultiFunctions;
        public List<DialMultiFunction> DialMultiFunctions
        {
            get { return _dialMultiFunctions; }
            set
            {
                // Compares references, so assigning the same list instance raises nothing even if
                // its contents changed.
                if (_dialMultiFunctions == value)
                    return;

                // Arguments are evaluated left to right, so the old list is read before the
                // assignment inside the call replaces it, and the notification gets old and new
                // values.
                OnPropertyChanged(nameof(DialMultiFunctions), _dialMultiFunctions, _dialMultiFunctions = value);
            }
        }

        private DialMultiFunction selectedFunction;
        public DialMultiFunction SelectedFunction
        {
            get { return selectedFunction; }
            set
            {
                if (selectedFunction == value)
                    return;

                // Same old-then-assign pattern as DialMultiFunctions; the comparison is by
                // reference, not by Function text.
                OnPropertyChanged(nameof(SelectedFunction), selectedFunction, selectedFunction = value);
            }
        }

        /// <summary>
        /// Read-only from outside: callers can change the lists inside it but cannot replace the
        /// dictionary itself.
        /// </summary>
        private Dictionary<int, List<IDialMultiFunctionModel>> _dialMultiFunctionsDetails = new Dictionary<int, List<IDialMultiFunctionModel>>();
        public Dictionary<int, List<IDialMultiFunctionModel>> DialMultiFunctionsDetails
        {
            get { return _dialMultiFunctionsDetails; }
        }

        /// <summary>
        /// Two models count as equal only if the argument's runtime type is exactly
        /// DialMultiFunctionModel and both selected modes have the same display text; the mode
        /// lists and mapping details are not compared. For example, two models whose selections
        /// both show "Volume" compare equal even if their mappings differ.
        /// </summary>
        public bool Compare(object obj)
        {
            if (obj == null) { return false; }
            else if (obj.GetType() == typeof(DialMultiFunctionModel) && SelectedFunction.Function == ((DialMultiFunctionModel)obj).SelectedFunction.Function)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The new modifier hides any inherited member of the same name, so callers using a
        /// base-type reference do not reach this method.
        /// </summary>
        public new Type GetObjectType() { return this.GetType(); }
    }
}
