/*
 * Holds the editable state of one button as bindable properties: its key and HID identifiers, what
 * it is assigned to, three turbo settings, a function list and several display flags. Most setters
 * store the new value and then report the old and new values through OnPropertyChanged from
 * ObservableObjectModel, so listeners follow each edit. Before storing, the Assignment and
 * AssignmentValue setters swap known raw tokens for display text. That text comes from one of two
 * lookup tables on the ApplicationSetting instance, picked by its CurrentCulture at the moment of
 * the call. Those tables and the culture must therefore be ready before such a token is assigned,
 * and text already stored does not change if the culture changes later.
 */
using Ixtelin.Welbevia.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtelin.Welbevia.Model
{
    /// <summary>
    /// Derives from ObservableObjectModel, whose OnPropertyChanged takes a property name with the
    /// old and new values. Each setter passes its own property name as a string literal, so
    /// renaming a property means editing that literal as well.
    /// </summary>
    public class ButtonModel : ObservableObjectModel
    {
        #region Constructer

        /// <summary>
        /// The function list, the three turbo models and ButtonKey start non-null, so a new button
        /// can be read without null checks on those members. The other string members (Type,
        /// Assignment, AssignmentValue, HID, PageID, DefaultValue and the multimedia pair) start as
        /// null.
        /// </summary>
        public ButtonModel()
        {
            // Both flags are set to false explicitly, the same as the field default, so a new
            // button starts neither focused nor mapped.
            isFocused = false;
            isMapped = false;
            // Each button made here gets its own list instance, so callers can Add to FunctionList
            // at once without creating a list first.
            objFunctionList = new List<AssignmentFunctions>();
            // An empty key, not null, so string comparisons and bindings on ButtonKey work before
            // a key is assigned.
            buttonKey = "";
            // Three separate TurboModeModel instances are made, one per property. Editing the
            // settings reached through one property leaves the other two as they were.
            objTurboMode = new TurboModeModel();
            objMouseTurboMode = new TurboModeModel();
            objKeyboardTurboMode = new TurboModeModel();
            isDisabled = false;
            // A new button is visible and enabled by default. Only IsVisible starts true.
            isVisible = true;
            // The uncommitted macro binding flag starts false. Counter is not set here and so
            // starts at 0.
            isMacroUnComittedBinding = false;
        }

        #endregion Constructer

        #region Defining Properties

        /// <summary>
        /// This is an auto-property, unlike the members below, so changing it raises no change
        /// notice and bound views are not refreshed.
        /// </summary>
        public bool IsMacro { get; set; }

        /// <summary>
        /// This is an auto-property as well and raises no change notice.
        /// </summary>
        public bool IsInvalidForOBM { get; set; }

        /// <summary>
        /// The key's own HID usage code, as read with the button list; unlike HID, it tells apart
        /// keys that share one HID_Id (the JIS backslash and yen keys).
        /// </summary>
        public int PrimaryHIDCode { get; set; }

        /// <summary>
        /// Every notifying setter below follows the same pattern: it compares, stores, then calls
        /// OnPropertyChanged with the old and new values. No notice is raised when the value is
        /// unchanged.
        /// </summary>
        public bool IsMacroUnComittedBinding
        {
            // Returns the backing field as it is. Every getter in this class works this way, with
            // no side effects.
            get { return isMacroUnComittedBinding; }
            set
            {
                if (isMacroUnComittedBinding != value)
                {
                    bool oldValue = isMacroUnComittedBinding;
                    isMacroUnComittedBinding = value;
                    // The field is written before this call, so a handler that reads
                    // IsMacroUnComittedBinding during the notice already gets the new value.
                    OnPropertyChanged("IsMacroUnComittedBinding", oldValue, value);
                }
            }
        }

        /// <summary>
        /// DefaultValue is stored as given, with no translation.
        /// </summary>
        public string DefaultValue
        {
            get { return defaultValue; }
            set
            {
                // The != here compares string values ordinally and with case, so changing only the
                // case, for example from "on" to "ON", counts as a change and raises a notice.
                if (defaultValue != value)
                {
                    string oldValue = defaultValue;
                    defaultValue = value;
                    OnPropertyChanged("DefaultValue", oldValue, value);
                }
            }
        }

        public string ButtonKey
        {
            get { return buttonKey; }
            set
            {
                // ButtonKey starts as the empty string, so setting "" on a new button raises
                // nothing. Setting null is accepted and announced, and after that readers get
                // null.
                if (buttonKey != value)
                {
                    string oldValue = buttonKey;
                    buttonKey = value;
                    OnPropertyChanged("ButtonKey", oldValue, value);
                }
            }
        }

        public string HID
        {
            get { return hid; }
            set
            {
                // HID is kept as text and never parsed here. Two spellings of the same code, such
                // as with and without leading zeros, count as different values and raise a notice.
                if (hid != value)
                {
                    string oldValue = hid;
                    hid = value;
                    OnPropertyChanged("HID", oldValue, value);
                }
            }
        }

        public string PageID
        {
            get { return pageId; }
            set
            {
                // Like HID, PageID is compared as text, and null and the empty string count as
                // different values.
                if (pageId != value)
                {
                    string oldValue = pageId;
                    pageId = value;
                    OnPropertyChanged("PageID", oldValue, value);
                }
            }
        }

        public string Type
        {
            get
            {
                return type;
            }
            set
            {
                // Type is stored exactly as given. No token is translated, so the raw text set
                // here is what reads back.
                if (type != value)
                {
                    string oldValue = type;
                    type = value;
                    OnPropertyChanged("Type", oldValue, value);
                }
            }
        }

        /// <summary>
        /// The setter stores display text, not the incoming token. A known token such as "MOUSE" is
        /// swapped for its entry in the lookup table for the current culture, so reading Assignment
        /// back returns translated text, not "MOUSE". Tokens are matched exactly and are
        /// case-sensitive. Any other value, including null, is stored unchanged.
        /// </summary>
        public string Assignment
        {
            get
            {
                return assignment;
            }
            set
            {
                // The change check runs on the raw incoming value, before translation. If the
                // stored text is already the translation of a token, setting that token again
                // passes this check and raises a notice whose old and new values are equal.
                if (assignment != value)
                {
                    // Only a culture string exactly equal to "en-US" reads the English table.
                    // Every other culture, including other English ones such as "en-GB", reads
                    // OthersDictionary.
                    if (ApplicationSetting.GetApplicationSettingInstance().CurrentCulture == "en-US")
                    {
                        // Worked case: the culture is "en-US", the stored Assignment is null, and
                        // "MOUSE" is set. The change check passes and this branch reads the
                        // "assignmentTypeMouse" entry. If that entry were "Mouse", both the stored
                        // text and the new value in the notice would become "MOUSE".
                        if (value == "MOUSE")
                        {
                            // "MOUSE", "KEYBOARD", "DEFAULT" and "DISABLED" are upper-cased after
                            // lookup. The other entries keep the casing the table gives them, so
                            // both casings can show up in the stored text.
                            value = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "assignmentTypeMouse").FirstOrDefault().Value.ToUpper();
                        }
                        else if (value == "KEYBOARD")
                        {
                            // KEYBOARD reads the "SYNAPSE_TAB_KEYBOARD" entry rather than a
                            // Function_ key. Every key name here is used as it stands and must be
                            // present in the table.
                            value = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "SYNAPSE_TAB_KEYBOARD").FirstOrDefault().Value.ToUpper();
                        }
                        else if (value == "DEFAULT")
                        {
                            value = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Function_DEFAULT").FirstOrDefault().Value.ToUpper();
                        }
                        else if (value == "KEYBOARD FUNCTION")
                        {
                            // From this branch on, the entry is stored with the table's own
                            // casing. Among the later branches, only DISABLED applies ToUpper.
                            value = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Function_KEYBOARD_FUNCTION").FirstOrDefault().Value;
                        }
                        else if (value == "MOUSE FUNCTION")
                        {
                            value = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Function_MOUSE_FUNCTION").FirstOrDefault().Value;
                        }
                        else if (value == "SENSITIVITY")
                        {
                            value = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Function_SENSITIVITY").FirstOrDefault().Value;
                        }
                        else if (value == "INTER-DEVICE")
                        {
                            // The token has a hyphen, while the key it reads has none. Matching is
                            // against the token only, so "INTERDEVICE" without the hyphen is not
                            // translated and is stored as given.
                            value = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Function_INTERDEVICE").FirstOrDefault().Value;
                        }
                        else if (value == "MACRO")
                        {
                            // MACRO only sets the displayed text. This setter does not touch the
                            // separate IsMacro flag.
                            value = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Function_MACRO").FirstOrDefault().Value;
                        }
                        else if (value == "SWITCH PROFILE")
                        {
                            value = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Function_SWITCH_PROFILE").FirstOrDefault().Value;
                        }
                        else if (value == "IXTELIN HYPERSHIFT")
                        {
                            // The whole string must match, spaces included, so a value with a
                            // double space or a trailing space falls through untranslated.
                            value = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Function_IXTELIN_HYPERSHIFT").FirstOrDefault().Value;
                        }
                        else if (value == "LAUNCH PROGRAM")
                        {
                            value = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Function_LAUNCH_PROGRAM").FirstOrDefault().Value;
                        }
                        else if (value == "MULTIMEDIA")
                        {
                            value = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Function_MULTIMEDIA").FirstOrDefault().Value;
                        }
                        else if (value == "WINDOWS 8 CHARMS")
                        {
                            value = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Function_WINDOWS_8_CHARMS").FirstOrDefault().Value;
                        }
                        else if (value == "WINDOWS SHORTCUTS")
                        {
                            value = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Function_WINDOWS_SHORTCUTS").FirstOrDefault().Value;
                        }
                        else if (value == "DISABLE")
                        {
                            value = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Function_DISABLE").FirstOrDefault().Value;
                        }
                        else if (value == "TEXT FUNCTION")
                        {
                            // TEXT FUNCTION and SWITCH LIGHTING read keys named differently from
                            // their tokens, Function_Text and Function_Switch. That pairing exists
                            // only in these branches.
                            value = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Function_Text").FirstOrDefault().Value;
                        }
                        else if (value == "SWITCH LIGHTING")
                        {
                            value = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Function_Switch").FirstOrDefault().Value;
                        }
                        else if (value == "SWITCH KEYMAP")
                        {
                            value = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Function_SWITCH_KEYMAP").FirstOrDefault().Value;
                        }
                        else if (value == "JOYSTICK")
                        {
                            value = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Function_JOYSTICK").FirstOrDefault().Value;
                        }
                        else if (value == "DISABLED")
                        {
                            // "DISABLED" here and "DISABLE" above are separate tokens that read
                            // different keys. "DISABLED" shares the "DisabledAssignmentType" key
                            // with the D-pad disabled value in AssignmentValue, but only this
                            // branch upper-cases it.
                            value = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "DisabledAssignmentType").FirstOrDefault().Value.ToUpper();
                        }
                        else if (value == "DIAL MULTI FUNCTION")
                        {
                            // This is the last token tested. A value that matches none of the
                            // branches, including a lower-case token such as "mouse", reaches the
                            // store below untranslated.
                            value = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Function_DIAL_MULTI_FUNCTION").FirstOrDefault().Value;
                        }
                        // This runs whether or not a token matched, so unknown values are still
                        // stored and announced.
                        string oldValue = assignment;
                        // The field receives the translated text, so any later read, save or
                        // comparison of Assignment sees display text, not the original token.
                        assignment = value;
                        // The notice reports the translated text as its new value, not the token
                        // that was passed in.
                        OnPropertyChanged("Assignment", oldValue, value);
                    }
                    else
                    {
                        // This branch mirrors the English branch, token for token, but reads
                        // OthersDictionary. When a token is added or changed, both branches must
                        // be edited the same way, or one culture will store the raw token.
                        if (value == "MOUSE")
                        {
                            // Worked case: with CurrentCulture set to "de-DE" and "MOUSE"
                            // assigned, the same key "assignmentTypeMouse" is read, but from
                            // OthersDictionary, and then upper-cased. The key names here match the
                            // English branch one for one.
                            value = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "assignmentTypeMouse").FirstOrDefault().Value.ToUpper();
                        }
                        else if (value == "KEYBOARD")
                        {
                            value = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "SYNAPSE_TAB_KEYBOARD").FirstOrDefault().Value.ToUpper();
                        }
                        else if (value == "DEFAULT")
                        {
                            value = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Function_DEFAULT").FirstOrDefault().Value.ToUpper();
                        }
                        else if (value == "KEYBOARD FUNCTION")
                        {
                            value = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Function_KEYBOARD_FUNCTION").FirstOrDefault().Value;
                        }
                        else if (value == "MOUSE FUNCTION")
                        {
                            value = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Function_MOUSE_FUNCTION").FirstOrDefault().Value;
                        }
                        else if (value == "SENSITIVITY")
                        {
                            value = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Function_SENSITIVITY").FirstOrDefault().Value;
                        }
                        else if (value == "INTER-DEVICE")
                        {
                            value = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Function_INTERDEVICE").FirstOrDefault().Value;
                        }
                        else if (value == "MACRO")
                        {
                            value = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Function_MACRO").FirstOrDefault().Value;
                        }
                        else if (value == "SWITCH PROFILE")
                        {
                            value = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Function_SWITCH_PROFILE").FirstOrDefault().Value;
                        }
                        else if (value == "IXTELIN HYPERSHIFT")
                        {
                            value = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Function_IXTELIN_HYPERSHIFT").FirstOrDefault().Value;
                        }
                        else if (value == "LAUNCH PROGRAM")
                        {
                            value = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Function_LAUNCH_PROGRAM").FirstOrDefault().Value;
                        }
                        else if (value == "MULTIMEDIA")
                        {
                            value = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Function_MULTIMEDIA").FirstOrDefault().Value;
                        }
                        else if (value == "WINDOWS 8 CHARMS")
                        {
                            value = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Function_WINDOWS_8_CHARMS").FirstOrDefault().Value;
                        }
                        else if (value == "WINDOWS SHORTCUTS")
                        {
                            value = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Function_WINDOWS_SHORTCUTS").FirstOrDefault().Value;
                        }
                        else if (value == "DISABLE")
                        {
                            value = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Function_DISABLE").FirstOrDefault().Value;
                        }
                        else if (value == "TEXT FUNCTION")
                        {
                            value = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Function_Text").FirstOrDefault().Value;
                        }
                        else if (value == "SWITCH LIGHTING")
                        {
                            value = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Function_Switch").FirstOrDefault().Value;
                        }
                        else if (value == "SWITCH KEYMAP")
                        {
                            value = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Function_SWITCH_KEYMAP").FirstOrDefault().Value;
                        }
                        else if (value == "JOYSTICK")
                        {
                            value = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Function_JOYSTICK").FirstOrDefault().Value;
                        }
                        else if (value == "DISABLED")
                        {
                            // DISABLED is upper-cased here too, so the casing rule matches the
                            // English branch.
                            value = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "DisabledAssignmentType").FirstOrDefault().Value.ToUpper();
                        }
                        else if (value == "DIAL MULTI FUNCTION")
                        {
                            value = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Function_DIAL_MULTI_FUNCTION").FirstOrDefault().Value;
                        }
                        // As in the English branch, this store runs for matched and unmatched
                        // values alike.
                        string oldValue = assignment;
                        assignment = value;
                        // The notice name is the same literal as in the English branch, so
                        // listeners cannot tell which table supplied the text.
                        OnPropertyChanged("Assignment", oldValue, value);
                    }
                }
            }
        }

        /// <summary>
        /// Counter is a plain int. The setter applies no range limit, so negative and wrapping
        /// values are stored as given.
        /// </summary>
        public int Counter
        {
            get {  return counter;}
            set
            {
                // Worked case: from 0, setting 3 raises one notice with old value 0 and new value
                // 3. Setting 3 again raises none.
                if(counter != value)
                {
                    int oldValue = counter;
                    counter = value;
                    OnPropertyChanged("Counter", oldValue, value);
                }
            }
        }

        public bool IsFocused
        {
            get
            {
                return isFocused;
            }
            set
            {
                // IsFocused starts false in the constructor. A change in either direction raises a
                // notice.
                if (isFocused != value)
                {
                    bool oldValue = isFocused;
                    isFocused = value;
                    OnPropertyChanged("IsFocused", oldValue, value);
                }
            }
        }

        public bool IsMapped
        {
            get
            {
                return isMapped;
            }
            set
            {
                // IsMapped is set only by callers. Nothing in this class derives it from
                // Assignment or AssignmentValue.
                if (isMapped != value)
                {
                    bool oldValue = isMapped;
                    isMapped = value;
                    OnPropertyChanged("IsMapped", oldValue, value);
                }
            }
        }
        /// <summary>
        /// Change is judged with the != operator on the interface, which is reference inequality
        /// unless the concrete type is compared otherwise. Assigning a different but equal instance
        /// still raises a notice.
        /// </summary>
        public IBaseModel ButtonAssignmentModel
        {
            get { return buttonAssignmentModel; }
            set
            {
                if (buttonAssignmentModel != value)
                {
                    var oldValue = buttonAssignmentModel;
                    buttonAssignmentModel = value;
                    // The field starts null, since the constructor does not set it. Null can also
                    // be assigned later, and the notice then reports null as the new value.
                    OnPropertyChanged("ButtonAssignmentModel", oldValue, value);
                }
            }
        }

        /// <summary>
        /// Only replacing the list raises a notice. Adding to or removing from the current list in
        /// place does not, so views bound to FunctionList will not see those edits.
        /// </summary>
        public List<AssignmentFunctions> FunctionList
        {
            get
            {
                // The getter hands out the live list, so whatever a caller adds or removes changes
                // this button's list directly.
                return objFunctionList;
            }
            set
            {
                // This is a reference comparison, so assigning the same list instance is ignored
                // even if its contents changed.
                if (objFunctionList != value)
                {
                    List<AssignmentFunctions> oldValue = objFunctionList;
                    objFunctionList = value;
                    // After a replacement, edits made through a reference to the old list no
                    // longer reach FunctionList.
                    OnPropertyChanged("FunctionList", oldValue, value);
                }
            }
        }

        /// <summary>
        /// Like Assignment, this stores display text. Known mouse, sensitivity, D-pad and
        /// multimedia values, taken from each enum's string value, are replaced by the entry in the
        /// table for the current culture. Unknown values and null are stored unchanged.
        /// </summary>
        public string AssignmentValue
        {
            get
            {
                return assignmentValue;
            }
            set
            {
                // The comparison uses the untranslated incoming value, so setting the same raw
                // value again raises a notice even when the stored text already matches its
                // translation.
                if (assignmentValue != value)
                {
                    // The culture is read from the singleton on every set. Values set before and
                    // after a culture change can therefore sit in different languages on different
                    // buttons.
                    if (ApplicationSetting.GetApplicationSettingInstance().CurrentCulture == "en-US")
                    {
                        // Each test calls GetStringValue again for its enum member. A value that
                        // matches nothing runs through every comparison, from LEFT_CLICK to
                        // NEXT_TRACK, before the clutch test.
                        if (value == UtilityFunctions.GetStringValue(Common.MouseAssignmentType.LEFT_CLICK))
                        {
                            value = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Left_Click").FirstOrDefault().Value;
                        }
                        else if (value == UtilityFunctions.GetStringValue(Common.MouseAssignmentType.RIGHT_CLICK))
                        {
                            value = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Right_Click").FirstOrDefault().Value;
                        }
                        else if (value == UtilityFunctions.GetStringValue(Common.MouseAssignmentType.SCROLL_CLICK))
                        {
                            value = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Scroll_Click").FirstOrDefault().Value;
                        }
                        else if (value == UtilityFunctions.GetStringValue(Common.MouseAssignmentType.MOUSE_BUTTON_FORWARD))
                        {
                            // MOUSE_BUTTON_FORWARD reads the "Mouse_Button_4" entry, and
                            // MOUSE_BUTTON_BACK reads "Mouse_Button_5". These key names are the
                            // only link to the table and must stay as written.
                            value = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Mouse_Button_4").FirstOrDefault().Value;
                        }
                        else if (value == UtilityFunctions.GetStringValue(Common.MouseAssignmentType.MOUSE_BUTTON_BACK))
                        {
                            value = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Mouse_Button_5").FirstOrDefault().Value;
                        }
                        else if (value == UtilityFunctions.GetStringValue(Common.MouseAssignmentType.DOUBLE_CLICK))
                        {
                            value = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Double_Click").FirstOrDefault().Value;
                        }
                        else if (value == UtilityFunctions.GetStringValue(Common.MouseAssignmentType.SCROLL_UP))
                        {
                            value = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Scroll_Up").FirstOrDefault().Value;
                        }
                        else if (value == UtilityFunctions.GetStringValue(Common.MouseAssignmentType.SCROLL_DOWN))
                        {
                            value = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Scroll_Down").FirstOrDefault().Value;
                        }
                        else if (value == UtilityFunctions.GetStringValue(Common.MouseAssignmentType.REPEAT_SCROLL_UP))
                        {
                            // The repeating scroll values read their own keys, RepeatScrollUp and
                            // RepeatScrollDown. These are separate from the single Scroll_Up and
                            // Scroll_Down entries above.
                            value = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "RepeatScrollUp").FirstOrDefault().Value;
                        }
                        else if (value == UtilityFunctions.GetStringValue(Common.MouseAssignmentType.REPEAT_SCROLL_DOWN))
                        {
                            value = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "RepeatScrollDown").FirstOrDefault().Value;
                        }
                        else if (value == UtilityFunctions.GetStringValue(Common.MouseAssignmentType.SCROLL_RIGHT))
                        {
                            value = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Scroll_Right").FirstOrDefault().Value;
                        }
                        else if (value == UtilityFunctions.GetStringValue(Common.MouseAssignmentType.SCROLL_LEFT))
                        {
                            value = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Scroll_Left").FirstOrDefault().Value;
                        }
                        else if (value == UtilityFunctions.GetStringValue(SensitivityAssignmentType.SENSITIVITY_STAGE_UP))
                        {
                            // Sensitivity stage values are matched whole. The clutch value is not
                            // among these exact tests and is handled by the substring test at the
                            // end.
                            value = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Sensitivity_Stage_Up").FirstOrDefault().Value;
                        }
                        else if (value == UtilityFunctions.GetStringValue(SensitivityAssignmentType.SENSITIVITY_STAGE_DOWN))
                        {
                            value = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Sensitivity_Stage_Down").FirstOrDefault().Value;
                        }
                        else if (value == UtilityFunctions.GetStringValue(DPADAssignmentTypeEnum.UP))
                        {
                            // The D-pad values come from DPADAssignmentTypeEnum. Any button whose
                            // value text matches one of them gets it translated, whatever its
                            // Type.
                            value = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "AssignmentValueUp").FirstOrDefault().Value;
                        }
                        else if (value == UtilityFunctions.GetStringValue(DPADAssignmentTypeEnum.DOWN))
                        {
                            value = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "AssignmentValueDown").FirstOrDefault().Value;
                        }
                        else if (value == UtilityFunctions.GetStringValue(DPADAssignmentTypeEnum.LEFT))
                        {
                            value = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "AssignmentValueLeft").FirstOrDefault().Value;
                        }
                        else if (value == UtilityFunctions.GetStringValue(DPADAssignmentTypeEnum.RIGHT))
                        {
                            value = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "AssignmentValueRight").FirstOrDefault().Value;
                        }
                        else if (value == UtilityFunctions.GetStringValue(DPADAssignmentTypeEnum.DISABLED))
                        {
                            // This is not upper-cased, unlike the "DISABLED" branch in Assignment,
                            // so the same key can show different casing in the two properties.
                            value = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "DisabledAssignmentType").FirstOrDefault().Value;
                        }
                        else if (value == UtilityFunctions.GetStringValue(Common.MultimediaAssignmentType.VOLUME_DOWN))
                        {
                            // Multimedia enum values are translated when set through
                            // AssignmentValue. The separate MultimediaAssignmentValue property
                            // does no such translation.
                            value = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "VolumeDown").FirstOrDefault().Value;
                        }
                        else if (value == UtilityFunctions.GetStringValue(Common.MultimediaAssignmentType.MUTE))
                        {
                            // The key is spelled "MuteVolum" and must match the table's key
                            // exactly.
                            value = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "MuteVolum").FirstOrDefault().Value;
                        }
                        else if (value == UtilityFunctions.GetStringValue(Common.MultimediaAssignmentType.VOLUME_UP))
                        {
                            value = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "VolumeUp").FirstOrDefault().Value;
                        }
                        else if (value == UtilityFunctions.GetStringValue(Common.MultimediaAssignmentType.PREV_TRACK))
                        {
                            value = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "PrevTrack").FirstOrDefault().Value;
                        }
                        else if (value == UtilityFunctions.GetStringValue(Common.MultimediaAssignmentType.PLAY_PAUSE))
                        {
                            value = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "PlayPause").FirstOrDefault().Value;
                        }
                        else if (value == UtilityFunctions.GetStringValue(Common.MultimediaAssignmentType.NEXT_TRACK))
                        {
                            value = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "NextTrack").FirstOrDefault().Value;
                        }
                        else if (value != null && value.Contains(UtilityFunctions.GetStringValue(SensitivityAssignmentType.SENSITIVITY_CLUTCH)))
                        {
                            // Replace swaps every occurrence of the clutch text, not only the
                            // first.
                            value = value.Replace(UtilityFunctions.GetStringValue(SensitivityAssignmentType.SENSITIVITY_CLUTCH), ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Sensitivity_Clutch").FirstOrDefault().Value);
                        }
                        // The clutch test runs only when no exact test matched. It needs the null
                        // check because Contains cannot be called on null, so a null value skips
                        // it and is stored as null. Worked case: a value made of the clutch text
                        // followed by a suffix keeps the suffix, and only the clutch text is
                        // swapped.
                        string oldValue = assignmentValue;
                        assignmentValue = value;
                        // The notice reports the translated text. For a clutch value, that is the
                        // full string after replacement.
                        OnPropertyChanged("AssignmentValue", oldValue, value);
                    }
                    else
                    {
                        // This mirrors the English branch with OthersDictionary. Keep the two
                        // lists and their order in step.
                        if (value == UtilityFunctions.GetStringValue(Common.MouseAssignmentType.LEFT_CLICK))
                        {
                            // Each branch here uses the same key as its English counterpart; only
                            // the table differs.
                            value = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Left_Click").FirstOrDefault().Value;
                        }
                        else if (value == UtilityFunctions.GetStringValue(Common.MouseAssignmentType.RIGHT_CLICK))
                        {
                            value = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Right_Click").FirstOrDefault().Value;
                        }
                        else if (value == UtilityFunctions.GetStringValue(Common.MouseAssignmentType.SCROLL_CLICK))
                        {
                            value = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Scroll_Click").FirstOrDefault().Value;
                        }
                        else if (value == UtilityFunctions.GetStringValue(Common.MouseAssignmentType.MOUSE_BUTTON_FORWARD))
                        {
                            value = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Mouse_Button_4").FirstOrDefault().Value;
                        }
                        else if (value == UtilityFunctions.GetStringValue(Common.MouseAssignmentType.MOUSE_BUTTON_BACK))
                        {
                            value = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Mouse_Button_5").FirstOrDefault().Value;
                        }
                        else if (value == UtilityFunctions.GetStringValue(Common.MouseAssignmentType.DOUBLE_CLICK))
                        {
                            value = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Double_Click").FirstOrDefault().Value;
                        }
                        else if (value == UtilityFunctions.GetStringValue(Common.MouseAssignmentType.SCROLL_UP))
                        {
                            value = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Scroll_Up").FirstOrDefault().Value;
                        }
                        else if (value == UtilityFunctions.GetStringValue(Common.MouseAssignmentType.SCROLL_DOWN))
                        {
                            value = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Scroll_Down").FirstOrDefault().Value;
                        }
                        else if (value == UtilityFunctions.GetStringValue(Common.MouseAssignmentType.REPEAT_SCROLL_UP))
                        {
                            value = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "RepeatScrollUp").FirstOrDefault().Value;
                        }
                        else if (value == UtilityFunctions.GetStringValue(Common.MouseAssignmentType.REPEAT_SCROLL_DOWN))
                        {
                            value = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "RepeatScrollDown").FirstOrDefault().Value;
                        }
                        else if (value == UtilityFunctions.GetStringValue(Common.MouseAssignmentType.SCROLL_RIGHT))
                        {
                            value = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Scroll_Right").FirstOrDefault().Value;
                        }
                        else if (value == UtilityFunctions.GetStringValue(Common.MouseAssignmentType.SCROLL_LEFT))
                        {
                            value = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Scroll_Left").FirstOrDefault().Value;
                        }
                        else if (value == UtilityFunctions.GetStringValue(SensitivityAssignmentType.SENSITIVITY_STAGE_UP))
                        {
                            value = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Sensitivity_Stage_Up").FirstOrDefault().Value;
                        }
                        else if (value == UtilityFunctions.GetStringValue(SensitivityAssignmentType.SENSITIVITY_STAGE_DOWN))
                        {
                            value = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Sensitivity_Stage_Down").FirstOrDefault().Value;
                        }
                        else if (value == UtilityFunctions.GetStringValue(DPADAssignmentTypeEnum.UP))
                        {
                            value = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "AssignmentValueUp").FirstOrDefault().Value;
                        }
                        else if (value == UtilityFunctions.GetStringValue(DPADAssignmentTypeEnum.DOWN))
                        {
                            value = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "AssignmentValueDown").FirstOrDefault().Value;
                        }
                        else if (value == UtilityFunctions.GetStringValue(DPADAssignmentTypeEnum.LEFT))
                        {
                            value = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "AssignmentValueLeft").FirstOrDefault().Value;
                        }
                        else if (value == UtilityFunctions.GetStringValue(DPADAssignmentTypeEnum.RIGHT))
                        {
                            value = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "AssignmentValueRight").FirstOrDefault().Value;
                        }
                        else if (value == UtilityFunctions.GetStringValue(DPADAssignmentTypeEnum.DISABLED))
                        {
                            // As in the English branch, the D-pad disabled text is not upper-cased
                            // here.
                            value = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "DisabledAssignmentType").FirstOrDefault().Value;
                        }
                        else if (value == UtilityFunctions.GetStringValue(Common.MultimediaAssignmentType.VOLUME_DOWN))
                        {
                            value = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "VolumeDown").FirstOrDefault().Value;
                        }
                        else if (value == UtilityFunctions.GetStringValue(Common.MultimediaAssignmentType.MUTE))
                        {
                            value = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "MuteVolum").FirstOrDefault().Value;
                        }
                        else if (value == UtilityFunctions.GetStringValue(Common.MultimediaAssignmentType.VOLUME_UP))
                        {
                            value = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "VolumeUp").FirstOrDefault().Value;
                        }
                        else if (value == UtilityFunctions.GetStringValue(Common.MultimediaAssignmentType.PREV_TRACK))
                        {
                            value = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "PrevTrack").FirstOrDefault().Value;
                        }
                        else if (value == UtilityFunctions.GetStringValue(Common.MultimediaAssignmentType.PLAY_PAUSE))
                        {
                            value = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "PlayPause").FirstOrDefault().Value;
                        }
                        else if (value == UtilityFunctions.GetStringValue(Common.MultimediaAssignmentType.NEXT_TRACK))
                        {
                            value = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "NextTrack").FirstOrDefault().Value;
                        }
                        else if (value != null && value.Contains(UtilityFunctions.GetStringValue(SensitivityAssignmentType.SENSITIVITY_CLUTCH)))
                        {
                            // The clutch text is swapped for the OthersDictionary entry wherever
                            // it occurs, and the rest of the string is left as it was.
                            value = value.Replace(UtilityFunctions.GetStringValue(SensitivityAssignmentType.SENSITIVITY_CLUTCH), ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Sensitivity_Clutch").FirstOrDefault().Value);
                        }

                        string oldValue = assignmentValue;
                        assignmentValue = value;
                        // Both culture branches end with the same store and notice, so listeners
                        // see one notice per accepted change, whichever table was read.
                        OnPropertyChanged("AssignmentValue", oldValue, value);
                    }
                }
            }
        }

        #endregion Defining Properties

        #region TurboMode

        /// <summary>
        /// Gets or sets Turbo Mode Sequence
        /// </summary>
        public TurboModeModel TurboMode
        {
            // Change is judged by reference. Editing fields of the current TurboModeModel raises
            // no notice here; only assigning a new instance does.
            get
            {
                // Returns the instance itself, so callers edit the shared settings object in
                // place.
                return objTurboMode;
            }
            // Assigning null is accepted and stored, which ends the non-null state set up by the
            // constructor.
            set
            {
                // Worked case: replacing the constructor's instance with a new one raises a notice
                // whose old value is that first instance. Setting the same new instance again
                // raises nothing.
                if (objTurboMode != value)
                {
                    TurboModeModel oldValue = objTurboMode;
                    objTurboMode = value;
                    OnPropertyChanged("TurboMode", oldValue, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets Turbo Mode Sequence
        /// </summary>
        public TurboModeModel TurboModeMouse
        {
            get
            {
                // Returns the mouse turbo settings created in the constructor, unless a caller has
                // replaced or cleared them.
                return objMouseTurboMode;
            }
            // Same reference rule as TurboMode. This model is kept separate from the keyboard one,
            // so mouse and keyboard turbo settings can differ.
            set
            {
                if (objMouseTurboMode != value)
                {
                    TurboModeModel oldValue = objMouseTurboMode;
                    objMouseTurboMode = value;
                    // The notice is named TurboModeMouse, which differs from the field name, so
                    // listeners must filter on the property name.
                    OnPropertyChanged("TurboModeMouse", oldValue, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets Turbo Mode Sequence
        /// </summary>
        public TurboModeModel TurboModeKeyboard
        {
            get
            {
                return objKeyboardTurboMode;
            }
            // Same reference rule as TurboMode, for the keyboard turbo settings.
            set
            {
                if (objKeyboardTurboMode != value)
                {
                    TurboModeModel oldValue = objKeyboardTurboMode;
                    objKeyboardTurboMode = value;
                    // Null can be stored here, as with the other two turbo properties. After a
                    // set, readers cannot count on the constructor's non-null instance.
                    OnPropertyChanged("TurboModeKeyboard", oldValue, value);
                }
            }
        }
        #endregion TurboMode

        /// <summary>
        /// The notice raised here carries the property's own name, so listeners bound to IsDisabled
        /// see its changes.
        /// </summary>
        public bool IsDisabled
        {
            // IsDisabled is a plain flag. Setting it changes neither IsVisible nor any assignment
            // text here.
            get { return isDisabled; }
            set
            {
                if (isDisabled != value)
                {
                    bool oldValue = isDisabled;
                    isDisabled = value;
                    OnPropertyChanged("IsDisabled", oldValue, value);
                }
            }
        }

        public bool IsVisible
        {
            // Worked case: on a new button, setting true raises no notice because the field is
            // already true, while the first set to false raises one.
            get { return isVisible; }
            set
            {
                if (isVisible != value)
                {
                    bool oldValue = isVisible;
                    isVisible = value;
                    OnPropertyChanged("IsVisible", oldValue, value);
                }
            }
        }

        /// <summary>
        /// The multimedia pair is stored as given, with no translation, unlike Assignment and
        /// AssignmentValue.
        /// </summary>
        public string MultimediaAssignmentValue
        {
            get
            {
                return multimediaAssignmentValue;
            }
            set
            {
                // Compared as text like the other strings, so an equal string from another source
                // raises no notice.
                if (multimediaAssignmentValue != value)
                {
                    string oldValue = multimediaAssignmentValue;
                    multimediaAssignmentValue = value;
                    OnPropertyChanged("MultimediaAssignmentValue", oldValue, value);
                }
            }
        }
        /// <summary>
        /// Inside this class, the bare name MultimediaAssignmentType means this string property.
        /// That is why the AssignmentValue setter reaches the enum of the same name through the
        /// Common prefix.
        /// </summary>
        public string MultimediaAssignmentType
        {
            get
            {
                return multimediaAssignmentType;
            }
            set
            {
                if (multimediaAssignmentType != value)
                {
                    string oldValue = multimediaAssignmentType;
                    multimediaAssignmentType = value;
                    // The notice reports the raw value given, since nothing is translated on the
                    // way in.
                    OnPropertyChanged("MultimediaAssignmentType", oldValue, value);
                }
            }
        }

        #region Variable declaration

        /// <summary>
        /// Starts as the empty string from the constructor, not null.
        /// </summary>
        private string buttonKey;
        private string defaultValue;
        /// <summary>
        /// Starts null, since the constructor leaves it unset.
        /// </summary>
        private IBaseModel buttonAssignmentModel;
        private bool isFocused;
        private bool isMapped;
        private string type;
        /// <summary>
        /// Holds display text produced by the Assignment setter, not the token passed to it.
        /// </summary>
        private string assignment;
        /// <summary>
        /// Holds display text for known values, with the clutch text already replaced inside longer
        /// strings.
        /// </summary>
        private string assignmentValue;
        private string hid;
        private string pageId;
        /// <summary>
        /// Set to a new instance by the constructor, but the setter also accepts null.
        /// </summary>
        private TurboModeModel objTurboMode;
        private bool isMacroUnComittedBinding;
        /// <summary>
        /// Has its own instance from the constructor, separate from the keyboard one.
        /// </summary>
        private TurboModeModel objMouseTurboMode;
        /// <summary>
        /// Has its own instance from the constructor, separate from the mouse one.
        /// </summary>
        private TurboModeModel objKeyboardTurboMode;
        private bool isDisabled;
        /// <summary>
        /// Set to true in the constructor, unlike the other flags.
        /// </summary>
        private bool isVisible;
        /// <summary>
        /// No constructor line sets this, so it starts at 0.
        /// </summary>
        private int counter;
        /// <summary>
        /// Starts as an empty list and stays non-null unless null is assigned through FunctionList.
        /// </summary>
        private List<AssignmentFunctions> objFunctionList;
        private string multimediaAssignmentValue;
        private string multimediaAssignmentType;
        #endregion Variable declaration

    }
}
