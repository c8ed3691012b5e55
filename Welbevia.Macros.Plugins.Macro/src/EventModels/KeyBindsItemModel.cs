/*
 * Describes one binding of a macro on a device. It holds the device, the profile, the current
 * mapping and the device default for that input, and derives display text from them.
 * KeyBindsItemName gets the default mapping's text from GetAssignmentText. It then replaces some
 * raw results with labels: M1 to M5 for disabled DKM inputs, directional pad names, and DPI up or
 * down. Finally it appends the profile name. GetAssignmentText turns a mapping into text by its
 * MappingGroup number, reading only the sub-group that number selects.
 */
using System;
using Contract.Common;
using Contract.MappingsLib;
using Welbevia.Macros.Common.TranslationHelper;
using Welbevia.Macros.Common.Utilities;

namespace Welbevia.Macros.Plugins.Macro.EventModels
{
    internal class KeyBindsItemModel
    {
        /// <summary>
        /// Nothing is checked here; each getter below does its own null checks on the values it
        /// reads.
        /// </summary>
        public KeyBindsItemModel(Device device, Profile profile, Mapping mapping, Mapping defMapping)
        {
            Device = device;
            Profile = profile;
            Mapping = mapping;
            DefaultMapping = defMapping;
        }

        public string DeviceName
        {
            get
            {
                // A null device gives an empty name rather than an exception.
                if (Device == null)
                    return "";

                return Device.Name;
            }
        }

        public Guid Guid
        {
            get
            {
                // Without a mapping an empty Guid is returned; otherwise the id of the bound
                // macro.
                if (Mapping == null)
                    return new Guid();

                return Mapping.MacroGroup.Id;
            }
        }

        public Device Device
        {
            get; set;
        }

        public Profile Profile
        {
            get;set;
        }

        public Mapping Mapping
        {
            get; set;
        }

        public Mapping DefaultMapping
        {
            get; set;
        }

        /// <summary>
        /// The text comes from DefaultMapping, not Mapping; Mapping only decides whether any text
        /// is built. Example: DefaultMapping disabled on DKM_M_03 with profile "Gaming" gives "M3
        /// [Gaming]". With no Mapping and the same profile the result is " [Gaming]".
        /// </summary>
        public string KeyBindsItemName
        {
            get
            {
                string nameString = "";

                if (Mapping != null)
                    nameString = String.Format("{0}", GetAssignmentText(DefaultMapping));

                // A disabled default is named after its input instead. DKM inputs other than M_01
                // to M_05 keep "Disabled", and so do input types other than DKM and DPAD. A DPAD
                // input not listed gives an empty string.
                if (nameString == "Disabled")
                {
                    switch (DefaultMapping.InputType)
                    {
                        case InputType.DKMInput:
                            switch (DefaultMapping.DKMInput)
                            {
                                case DKMInput.DKM_M_01:
                                    nameString = "M1";
                                    break;
                                case DKMInput.DKM_M_02:
                                    nameString = "M2";
                                    break;
                                case DKMInput.DKM_M_03:
                                    nameString = "M3";
                                    break;
                                case DKMInput.DKM_M_04:
                                    nameString = "M4";
                                    break;
                                case DKMInput.DKM_M_05:
                                    nameString = "M5";
                                    break;
                            }
                            break;
                        case InputType.DPADInput:
                            switch (DefaultMapping.DPADInput)
                            {
                                case DPADInput.BUTTON_UP:
                                    // If a translation is not a string, the cast yields null, and
                                    // the property returns null unless a profile name is appended.
                                    nameString = TranslationManager.Instance.Translate("ButtonUp") as string;
                                    break;
                                case DPADInput.BUTTON_DOWN:
                                    nameString = TranslationManager.Instance.Translate("ButtonDown") as string;
                                    break;
                                case DPADInput.BUTTON_LEFT:
                                    nameString = TranslationManager.Instance.Translate("ButtonLeft") as string;
                                    break;
                                case DPADInput.BUTTON_RIGHT:
                                    nameString = TranslationManager.Instance.Translate("ButtonRight") as string;
                                    break;
                                case DPADInput.BUTTON_UPLEFT:
                                    nameString = TranslationManager.Instance.Translate("ButtonUpLeft") as string;
                                    break;
                                case DPADInput.BUTTON_UPRIGHT:
                                    nameString = TranslationManager.Instance.Translate("ButtonUpRight") as string;
                                    break;
                                case DPADInput.BUTTON_DOWNLEFT:
                                    nameString = TranslationManager.Instance.Translate("ButtonDownLeft") as string;
                                    break;
                                case DPADInput.BUTTON_DOWNRIGHT:
                                    nameString = TranslationManager.Instance.Translate("ButtonDownRight") as string;
                                    break;
                                case DPADInput.DIRECTION_UP:
                                    nameString = TranslationManager.Instance.Translate("DirectionUp") as string;
                                    break;
                                case DPADInput.DIRECTION_DOWN:
                                    nameString = TranslationManager.Instance.Translate("DirectionDown") as string;
                                    break;
                                case DPADInput.DIRECTION_LEFT:
                                    nameString = TranslationManager.Instance.Translate("DirectionLeft") as string;
                                    break;
                                case DPADInput.DIRECTION_RIGHT:
                                    nameString = TranslationManager.Instance.Translate("DirectionRight") as string;
                                    break;
                                default:
                                    nameString = "";
                                    break;
                            }
                            break;
                    }
                }
                else if (nameString == "DPI_Down")
                    nameString = TranslationManager.Instance.Translate("ButtonDpiDown") as string;
                else if (nameString == "DPI_Up")
                    nameString = TranslationManager.Instance.Translate("ButtonDpiUp") as string;

                // The profile name is appended in brackets whenever a profile is set, even when
                // the text before it is empty.
                if (Profile != null)
                    nameString += String.Format(" [{0}]", Profile.Name);

                return nameString;
            }
        }

        /// <summary>
        /// Maps a mapping to text by the numeric value of MappingGroup. These all give an empty
        /// string: a null mapping, a null sub-group for the chosen case, and the values 8, 9 and 10
        /// or any unlisted number.
        /// </summary>
        private string GetAssignmentText(Mapping item)
        {
            string assigmentString = String.Empty;

            if (item == null)
                return assigmentString;

            switch ((int)item.MappingGroup)
            {
                case -1:
                    assigmentString = "Invalid Assigment";
                    break;
                case 0:
                    assigmentString = "Disabled";
                    break;
                case 1:
                    if (item.MouseGroup != null)
                    {
                        // The converter is given the mouse assignment plus one, so enum value 0 is
                        // looked up as 1. If the converter has no name for it, the enum name is
                        // used, with "Menu" shown as the translated right-click label.
                        assigmentString = RzMouseButtonConverter.GetDisplayedName((int)item.MouseGroup.MouseAssignment+1);

                        if (assigmentString == String.Empty)
                        {
                            assigmentString = item.MouseGroup.MouseAssignment.ToString();

                            if (assigmentString == "Menu")
                                assigmentString = TranslationManager.Instance.Translate("RightClick") as string;
                        }  
                    }
                    break;
                case 2:
                    // Key text is looked up by scancode, passing whether the Extended_Key modifier
                    // flag is set.
                    if (item.KeyGroup != null)
                        assigmentString =
                            RzKeyConverter.GetDisplayedName(item.KeyGroup.KeyAssignment.Scancode,
                                item.KeyGroup.KeyAssignment.Modifier.HasFlag(Modifier.Extended_Key));
                    break;
                case 3:
                    // Groups 3, 7, 11, 12 and 13 show the enum name of their assignment; group 4
                    // shows the macro id as text and group 5 the profile name.
                    if (item.SensitivityGroup != null)
                        assigmentString = item.SensitivityGroup.SensitivityAssignment.ToString();
                    break;
                case 4:
                    if (item.MacroGroup != null)
                        assigmentString = item.MacroGroup.Id.ToString();
                    break;
                case 5:
                    if (item.ProfileGroup != null)
                        assigmentString = item.ProfileGroup.Name;
                    break;
                case 6:
                    assigmentString = "Launch Program";
                    break;
                case 7:
                    if (item.InterDeviceGroup != null)
                        assigmentString = item.InterDeviceGroup.InterDeviceType.ToString();
                    break;
                case 8:
                    assigmentString = String.Empty;
                    break;
                case 9:
                    assigmentString = String.Empty;
                    break;
                case 11:
                    if (item.MultimediaGroup != null)
                        assigmentString = item.MultimediaGroup.MultimediaAssignment.ToString();
                    break;
                case 12:
                    if (item.Windows8CharmsGroup != null)
                        assigmentString = item.Windows8CharmsGroup.Windows8CharmsAssignment.ToString();
                    break;
                case 13:
                    if (item.WindowsShortcutGroup != null)
                        assigmentString = item.WindowsShortcutGroup.WindowsShortcutAssignment.ToString();
                    break;
                case 14:
                    if (item.TextBlockGroup != null)
                        assigmentString = item.TextBlockGroup.Text;
                    break;
                case 15:
                    assigmentString = "HyperShift Key";
                    break;
                default:
                    assigmentString = String.Empty;
                    break;
            }

            return assigmentString;
        }
    }
}
