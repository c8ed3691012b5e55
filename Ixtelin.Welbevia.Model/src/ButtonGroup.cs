/*
 * ButtonGroup holds a named group of ButtonModel items with a visibility flag and an image, and
 * reports every real change through OnPropertyChanged with both the old and the new value. Setting
 * GroupName first turns a fixed set of uppercase group labels into localized text taken from the
 * application settings, using the English dictionary when the current culture is "en-US" and the
 * other dictionary otherwise. A static helper walks a collection of groups and disables every
 * function whose name matches the NORMAL hyper shift assignment type.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtelin.Welbevia.Common;

namespace Ixtelin.Welbevia.Model
{
    public class ButtonGroup : ObservableObjectModel
    {
        /// <summary>
        /// Backing fields for the notifying properties below. Assigning them directly bypasses
        /// OnPropertyChanged, so only the constructor does that.
        /// </summary>
        string name;
        bool isGroupVisible;
        string groupImage;
        /// <summary>
        /// The getter of ButtonList hands out this same list object, so callers can add or remove
        /// buttons in place without any notification.
        /// </summary>
        List<ButtonModel> objButtonList;

        /// <summary>
        /// groupImage is left null here, so the first non-null GroupImage assignment raises a
        /// change whose old value is null.
        /// </summary>
        public ButtonGroup()
        {
            name = string.Empty;
            isGroupVisible = true;
            objButtonList = new List<ButtonModel>();
        }

        public string GroupName
        {
            get
            {
                return name;
            }
            set
            {
                // The equality check runs on the raw incoming label, before translation. Setting
                // "KEYPAD" when the name already holds its translated text still passes the check,
                // and it raises a change whose old and new values are equal.
                if (this.name != value)
                {
                    // The culture match is exact, so "en-GB" or "en" goes to the else branch and
                    // is looked up in OthersDictionary. A label outside the eight listed ones is
                    // stored unchanged. The first three lookups use First, which throws when the
                    // key is missing, while the rest use FirstOrDefault.
                    if (ApplicationSetting.GetApplicationSettingInstance().CurrentCulture == "en-US")
                    {
                        if (value == "KEYPAD")
                            value = (ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "topBarKeypad")).First().Value;
                        else if (value == "D-PAD")
                            value = (ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "DPAD")).First().Value;
                        else if (value == "OTHER")
                            value = (ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "OTHER")).First().Value;
                        else if (value == "FRONT VIEW")
                            value = (ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "FRONTVIEW")).FirstOrDefault().Value;
                        else if (value == "2 BUTTON MODULE")
                            value = (ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "TWOBUTTONMODULE")).FirstOrDefault().Value;
                        else if (value == "7 BUTTON MODULE")
                            value = (ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "SEVENBUTTONMODULE")).FirstOrDefault().Value;
                        else if (value == "12 BUTTON MODULE")
                            value = (ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "TWELVEBUTTONMODULE")).FirstOrDefault().Value;
                        else if (value == "MULTIMEDIA")
                            value = (ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "MULTIMEDIA")).FirstOrDefault().Value;

                        // The old name is captured before the field is overwritten, so listeners
                        // receive the earlier value alongside the translated new one.
                        String oldName = name;
                        this.name = value;
                        OnPropertyChanged("GroupName", oldName, value);
                    }
                    else
                    {
                        // This chain uses the same eight labels and keys as the English branch. A
                        // label added to one chain must be added to the other, or that label will
                        // be translated in only one culture.
                        if (value == "KEYPAD")
                            value = (ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "topBarKeypad")).First().Value;
                        else if (value == "D-PAD")
                            value = (ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "DPAD")).First().Value;
                        else if (value == "OTHER")
                            value = (ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "OTHER")).First().Value;
                        else if (value == "FRONT VIEW")
                            value = (ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "FRONTVIEW")).FirstOrDefault().Value;
                        else if (value == "2 BUTTON MODULE")
                            value = (ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "TWOBUTTONMODULE")).FirstOrDefault().Value;
                        else if (value == "7 BUTTON MODULE")
                            value = (ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "SEVENBUTTONMODULE")).FirstOrDefault().Value;
                        else if (value == "12 BUTTON MODULE")
                            value = (ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "TWELVEBUTTONMODULE")).FirstOrDefault().Value;
                        else if (value == "MULTIMEDIA")
                            value = (ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "MULTIMEDIA")).FirstOrDefault().Value;

                        String oldName = name;
                        this.name = value;
                        OnPropertyChanged("GroupName", oldName, value);
                    }
                }
            }
        }

        public bool IsGroupVisible
        {
            get
            {
                return isGroupVisible;
            }
            set
            {
                // The field starts as true, so assigning true to a new group raises nothing.
                if (this.isGroupVisible != value)
                {
                    bool oldIsGroupVisible = this.isGroupVisible;
                    this.isGroupVisible = value;
                    OnPropertyChanged("IsGroupVisible", oldIsGroupVisible, value);
                }
            }
        }
               
        /// <summary>
        /// The getter returns the stored list itself, not a copy.
        /// </summary>
        public List<ButtonModel> ButtonList
        {
            get { return this.objButtonList; }
            set
            {
                if (this.objButtonList != value)
                {
                    List<ButtonModel> old = this.objButtonList;
                    this.objButtonList = value;
                    // The event is raised with the property name ButtonList, so listeners bound
                    // to "ButtonList" see this change. Replacing the list is compared by
                    // reference, so changes inside the same list raise nothing.
                    OnPropertyChanged("ButtonList", old, this.objButtonList);
                }
            }
        }

        public string GroupImage
        {
            get
            {
                return this.groupImage;
            }
            set
            {
                // Strings compare by value here, so setting the same path text again raises
                // nothing.
                if (this.groupImage != value)
                {
                    String oldGroupImage = this.groupImage;
                    this.groupImage = value;
                    OnPropertyChanged("GroupImage", oldGroupImage, value);
                }
            }
        }

        #region utilies

        /// <summary>
        /// The loops run from groups to their buttons to each button's FunctionList, and each item
        /// is visited once. Names are compared after ToUpper on both sides, so "Normal" and
        /// "NORMAL" both match the NORMAL value. Matching functions only get IsDisabled set to
        /// true; the method never sets a non-matching function back to enabled. The collections are
        /// only read, never changed, so enumerating them in foreach stays valid.
        /// </summary>
        public static void HideFunction(ObservableCollection<ButtonGroup> buttonGroupCollection)
        {
            foreach (ButtonGroup bg in buttonGroupCollection)
            {
                foreach (ButtonModel bm in bg.ButtonList)
                {
                    foreach (AssignmentFunctions funciton in bm.FunctionList)
                    {
                        if (funciton.FunctionName.ToUpper() == UtilityFunctions.GetStringValue(HyperShiftAssignmentType.NORMAL).ToUpper())
                        {
                            funciton.IsDisabled = true;
                        }
                    }
                }
            }
        }
        #endregion
    }
}
