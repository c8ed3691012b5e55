/*
 * Holds a joystick configuration: three lists of choices (24 numbered buttons, six axes and two
 * movement directions), the choice selected in each, and a JoystickMode. The constructor fills the
 * lists and selects the first item of each through the property setters, so change notifications
 * fire during construction. Axis and movement texts come from the culture-specific tables in
 * ApplicationSetting. UpdateTranslations later rewrites those texts in place through
 * JoystickFunction.UpdateTranslations. Compare, from IBaseModel, treats two models as equal by
 * their selected button text alone.
 */
using Ixtelin.Welbevia.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using Contract.MappingsLib;

namespace Ixtelin.Welbevia.Model
{
    public class JoystickModel : ObservableObjectModel, IBaseModel
    {
        private JoystickMode joystickMode;
        private List<JoystickFunction> joystickButtonFunctions;
        private JoystickFunction selectedButtonFunction;
        private List<JoystickFunction> joystickDirectionFunctions;
        private JoystickFunction selectedDirectionFunction;
        private JoystickFunction selectedDirectionMovementFunction;
        private List<JoystickFunction> joystickDirectionMovementFunctions;
        /// <summary>
        /// In all three lists, each item's Id matches its list index, counting up from 0. Button
        /// entries get no Key, so they are never retranslated and keep their two-digit text "01" to
        /// "24".
        /// </summary>
        public JoystickModel()
        {

            this.joystickButtonFunctions = new List<JoystickFunction>();
            this.joystickButtonFunctions.Add(new JoystickFunction() { Function = "01", Id = 0 });
            this.joystickButtonFunctions.Add(new JoystickFunction() { Function = "02", Id = 1 });
            this.joystickButtonFunctions.Add(new JoystickFunction() { Function = "03", Id = 2 });
            this.joystickButtonFunctions.Add(new JoystickFunction() { Function = "04", Id = 3 });
            this.joystickButtonFunctions.Add(new JoystickFunction() { Function = "05", Id = 4 });
            this.joystickButtonFunctions.Add(new JoystickFunction() { Function = "06", Id = 5 });
            this.joystickButtonFunctions.Add(new JoystickFunction() { Function = "07", Id = 6 });
            this.joystickButtonFunctions.Add(new JoystickFunction() { Function = "08", Id = 7 });
            this.joystickButtonFunctions.Add(new JoystickFunction() { Function = "09", Id = 8 });
            this.joystickButtonFunctions.Add(new JoystickFunction() { Function = "10", Id = 9 });
            this.joystickButtonFunctions.Add(new JoystickFunction() { Function = "11", Id = 10 });
            this.joystickButtonFunctions.Add(new JoystickFunction() { Function = "12", Id = 11 });
            this.joystickButtonFunctions.Add(new JoystickFunction() { Function = "13", Id = 12 });
            this.joystickButtonFunctions.Add(new JoystickFunction() { Function = "14", Id = 13 });
            this.joystickButtonFunctions.Add(new JoystickFunction() { Function = "15", Id = 14 });
            this.joystickButtonFunctions.Add(new JoystickFunction() { Function = "16", Id = 15 });
            this.joystickButtonFunctions.Add(new JoystickFunction() { Function = "17", Id = 16 });
            this.joystickButtonFunctions.Add(new JoystickFunction() { Function = "18", Id = 17 });
            this.joystickButtonFunctions.Add(new JoystickFunction() { Function = "19", Id = 18 });
            this.joystickButtonFunctions.Add(new JoystickFunction() { Function = "20", Id = 19 });
            this.joystickButtonFunctions.Add(new JoystickFunction() { Function = "21", Id = 20 });
            this.joystickButtonFunctions.Add(new JoystickFunction() { Function = "22", Id = 21 });
            this.joystickButtonFunctions.Add(new JoystickFunction() { Function = "23", Id = 22 });
            this.joystickButtonFunctions.Add(new JoystickFunction() { Function = "24", Id = 23 });

            // Going through the setter rather than the field raises the SelectedButtonFunction
            // notification, with a null old value.
            this.SelectedButtonFunction = this.joystickButtonFunctions[0];

            // The localized word is looked up once and joined after an axis prefix, giving "X "
            // plus the word. JoystickFunction.UpdateTranslations relies on that single space to
            // split the prefix off again. First throws if the chosen table has no "Axis" entry, so
            // constructing a model needs that entry as well as "Increase" and "Decrease".
            var axisText = ApplicationSetting.GetApplicationSettingInstance().CurrentCulture == "en-US" ? ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Axis").First().Value : ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Axis").First().Value;
            this.joystickDirectionFunctions = new List<JoystickFunction>();
            this.joystickDirectionFunctions.Add(new JoystickFunction() { Function = "X " + axisText, Id = 0, Key = "Axis"});
            this.joystickDirectionFunctions.Add(new JoystickFunction() { Function = "Y " + axisText, Id = 1, Key = "Axis" });
            this.joystickDirectionFunctions.Add(new JoystickFunction() { Function = "Z " + axisText, Id = 2, Key = "Axis" });
            this.joystickDirectionFunctions.Add(new JoystickFunction() { Function = "rX " + axisText, Id = 3, Key = "Axis" });
            this.joystickDirectionFunctions.Add(new JoystickFunction() { Function = "rY " + axisText, Id = 4, Key = "Axis" });
            this.joystickDirectionFunctions.Add(new JoystickFunction() { Function = "rZ " + axisText, Id = 5, Key = "Axis" });
            this.SelectedDirectionFunction = this.joystickDirectionFunctions[0];

            this.joystickDirectionMovementFunctions = new List<JoystickFunction>();
            // Movement entries are the translated word alone, with Key holding the lookup name so
            // that the whole text can be retranslated.
            this.joystickDirectionMovementFunctions.Add(new JoystickFunction() { Function = ApplicationSetting.GetApplicationSettingInstance().CurrentCulture == "en-US" ? ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Increase").First().Value : ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Increase").First().Value, Id = 0, Key = "Increase" });
            this.joystickDirectionMovementFunctions.Add(new JoystickFunction() { Function = ApplicationSetting.GetApplicationSettingInstance().CurrentCulture == "en-US" ? ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Decrease").First().Value : ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Decrease").First().Value, Id = 1, Key = "Decrease" });
            this.SelectedDirectionMovementFunction = this.joystickDirectionMovementFunctions[0];
        }

        /// <summary>
        /// Rewrites axis texts while keeping their prefix (true) and movement texts in full
        /// (false); button texts are left alone. The same JoystickFunction instances are updated,
        /// so the Selected properties, which hold those instances, show the new text without being
        /// reassigned.
        /// </summary>
        public void UpdateTranslations()
        {
            foreach (var joystickFunction in joystickDirectionFunctions)
            {
                joystickFunction.UpdateTranslations(true);
            }
            foreach (var joystickFunction in joystickDirectionMovementFunctions)
            {
                joystickFunction.UpdateTranslations(false);
            }
        }

        /// <summary>
        /// Replacing a list does not move the selection: SelectedButtonFunction can keep pointing
        /// at an item from the old list.
        /// </summary>
        public List<JoystickFunction> JoystickButtonFunctions
        {
            get { return this.joystickButtonFunctions; }
            set
            {
                if (this.joystickButtonFunctions != value)
                {
                    var tmp = this.joystickButtonFunctions;
                    this.joystickButtonFunctions = value;
                    OnPropertyChanged("JoystickButtonFunctions", tmp, value);
                }
            }
        }

        public JoystickFunction SelectedButtonFunction
        {
            get { return this.selectedButtonFunction; }
            set
            {
                if (this.selectedButtonFunction != value)
                {
                    var tmp = this.selectedButtonFunction;
                    this.selectedButtonFunction = value;
                    OnPropertyChanged("SelectedButtonFunction", tmp, value);
                }
            }
        }

        /// <summary>
        /// As with the button list, replacing this list leaves SelectedDirectionFunction unchanged.
        /// UpdateTranslations iterates whichever list is current.
        /// JoystickFunction.UpdateTranslations skips items with a null Key, and items that have a
        /// Key need a space-separated prefix.
        /// </summary>
        public List<JoystickFunction> JoystickDirectionFunctions
        {
            get { return this.joystickDirectionFunctions; }
            set
            {
                if (this.joystickDirectionFunctions != value)
                {
                    var tmp = this.joystickDirectionFunctions;
                    this.joystickDirectionFunctions = value;
                    OnPropertyChanged("JoystickDirectionFunctions", tmp, value);
                }
            }
        }
        public JoystickFunction SelectedDirectionFunction
        {
            get { return this.selectedDirectionFunction; }
            set
            {
                if (this.selectedDirectionFunction != value)
                {
                    var tmp = this.selectedDirectionFunction;
                    this.selectedDirectionFunction = value;
                    OnPropertyChanged("SelectedDirectionFunction", tmp, value);
                }
            }
        }

        public List<JoystickFunction> JoystickDirectionMovementFunctions
        {
            get { return this.joystickDirectionMovementFunctions; }
            set
            {
                if (this.joystickDirectionMovementFunctions != value)
                {
                    var tmp = this.joystickDirectionMovementFunctions;
                    this.joystickDirectionMovementFunctions = value;
                    OnPropertyChanged("JoystickDirectionMovementFunctions", tmp, value);
                }
            }
        }
        /// <summary>
        /// Setting null is accepted and announced like any other change.
        /// </summary>
        public JoystickFunction SelectedDirectionMovementFunction
        {
            get { return this.selectedDirectionMovementFunction; }
            set
            {
                if (this.selectedDirectionMovementFunction != value)
                {
                    var tmp = this.selectedDirectionMovementFunction;
                    this.selectedDirectionMovementFunction = value;
                    OnPropertyChanged("SelectedDirectionMovementFunction", tmp, value);
                }
            }
        }

        /// <summary>
        /// The mode is only stored and announced; nothing else in this class reads it, and Compare
        /// ignores it.
        /// </summary>
        public JoystickMode JoystickModeProp
        {
            get { return this.joystickMode; }
            set
            {
                if (this.joystickMode != value)
                {
                    var tmp = this.joystickMode;
                    this.joystickMode = value;
                    OnPropertyChanged("JoystickModeProp", tmp, value);
                }
            }
        }

        #region IBaseModel Members

        /// <summary>
        /// Returns the runtime type, so an instance of a derived class reports that class rather
        /// than JoystickModel.
        /// </summary>
        public Type GetObjectType()
        {
            return (this.GetType());
        }

        /// <summary>
        /// Returns true only when obj's exact type is JoystickModel, so derived-class instances
        /// give false, and both selected button texts are equal. Direction, movement and mode are
        /// not compared: two models both on button "05" compare true even if one selects "X" and
        /// the other "rZ". A null SelectedButtonFunction on either side throws
        /// NullReferenceException.
        /// </summary>
        public bool Compare(object obj)
        {
            if (obj == null)
                return false;

            var tmp = obj.GetType();
            if (tmp == typeof(JoystickModel))
            {
                if (this.SelectedButtonFunction.Function == ((JoystickModel)obj).SelectedButtonFunction.Function)
                    return true;
            }
            return false;
        }

        #endregion
    }
}
