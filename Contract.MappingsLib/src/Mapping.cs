/*
 * Mapping stores one button binding in flat form: the InputType selector says which of five input
 * members identifies the key, and the MappingGroup selector says which action-group member holds
 * what the key does. Serialization, equality, hashing and ToString each look only at the input and
 * group members the selectors pick. The ShouldSerialize methods keep unselected or empty members
 * out of XML output, IsSameKey and IsSameAssignment split equality into the key side and the
 * action side, and GetHashCode hashes the key side plus both selectors. The default constructor
 * calls Reset, which gives every reference member an empty instance, so later code meets null only
 * when a caller assigns it. The copy constructor shares nested objects, while Clone goes through
 * the Copy extension.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using Contract.Common;
using Contract.LightingEffectsLib;

namespace Contract.MappingsLib
{
    /// <summary>
    /// One button binding: the input fields identify the key selected by InputType, and the group
    /// selected by MappingGroup holds the action. Unused groups stay as default instances.
    /// </summary>
    [DataContract]
    [Serializable]
    public class Mapping: IEquatable<Mapping>, ICloneable
    {
        /// <summary>
        /// Reset sets this to true, matching the DefaultValue attribute, so serializers that honour
        /// DefaultValue (XmlSerializer does) leave it out for a reset mapping. Equals, IsSameKey,
        /// IsSameAssignment and GetHashCode ignore it, so two mappings that differ only here
        /// compare equal.
        /// </summary>
        [DataMember(Order = 1)]
        [DefaultValue(true)]
        public bool IsDefault { get; set; }

        /// <summary>
        /// Part of the key's identity: IsSameKey rejects a mismatch and GetHashCode mixes it in, so
        /// the same physical key on the HyperShift layer counts as a different key.
        /// </summary>
        [DataMember(Order = 2)]
        [DefaultValue(false)]
        public bool IsHyperShift { get; set; }

        /// <summary>
        /// Selects the live action member. Disable and HyperShift have no group member and need
        /// none. Invalid and Gamepad have none either, and IsSameAssignment treats them as never
        /// equal. Adding a group means extending its ShouldSerialize method, IsSameAssignment,
        /// ToString and Reset together.
        /// </summary>
        [DataMember(Order = 3)]
        [DefaultValue(MappingGroup.Invalid)]
        public MappingGroup MappingGroup { get; set; }

        /// <summary>
        /// Selects which of DKMInput, MouseInput, KeyInput, ControllerInput and DPADInput names the
        /// key. The other four may still hold old values, but they are not written, compared,
        /// hashed or printed.
        /// </summary>
        [DataMember(Order = 4)]
        [DefaultValue(InputType.Invalid)]
        public InputType InputType { get; set; }

        [DataMember(Order = 5)]
        [DefaultValue(DKMInput.Invalid)]
        public DKMInput DKMInput { get; set; }
        /// <summary>
        /// Each input is written only when InputType selects it and it is not Invalid, so the
        /// stored input always matches InputType.
        /// </summary>
        public bool ShouldSerializeDKMInput()
        {
            // Example: with InputType set to MouseInput and a leftover DKMInput value, this
            // returns false, so the stale DKM value never reaches the output.
            if (InputType.Equals(InputType.DKMInput))
            {
                return !DKMInput.Equals(DKMInput.Invalid);
            }
            return false;
        }

        [DataMember(Order = 6)]
        [DefaultValue(MouseInput.Invalid)]
        public MouseInput MouseInput { get; set; }
        public bool ShouldSerializeMouseInput()
        {
            if (InputType.Equals(InputType.MouseInput))
            {
                return !MouseInput.Equals(MouseInput.Invalid);
            }
            return false;
        }

        /// <summary>
        /// KeyInput is a reference type with no DefaultValue attribute, so its emptiness is judged
        /// by its HasValue method in ShouldSerializeKeyInput instead.
        /// </summary>
        [DataMember(Order = 7)]
        public KeyInput KeyInput { get; set; }
        public bool ShouldSerializeKeyInput()
        {
            if (InputType.Equals(InputType.KeyInput))
            {
                // A null KeyInput, or one whose HasValue is false, is skipped, so a KeyInput-type
                // mapping with no key data writes no key element.
                return KeyInput?.HasValue() == true;
            }
            return false;
        }

        [DataMember(Order = 8)]
        [DefaultValue(ControllerInput.Invalid)]
        public ControllerInput ControllerInput { get; set; }
        public bool ShouldSerializeControllerInput()
        {
            if (InputType.Equals(InputType.ControllerInput))
            {
                return !ControllerInput.Equals(ControllerInput.Invalid);
            }
            return false;
        }

        /// <summary>
        /// Action groups carry no DefaultValue attribute. Their ShouldSerialize methods decide
        /// emptiness through HasValue, and a null group counts as empty.
        /// </summary>
        [DataMember(Order = 9)]
        public MouseGroup MouseGroup { get; set; }
        /// <summary>
        /// Each action group is written only when MappingGroup selects it and it reports a value,
        /// which keeps unused default groups out of the XML.
        /// </summary>
        public bool ShouldSerializeMouseGroup()
        {
            if (MappingGroup.Equals(MappingGroup.Mouse))
            {
                return MouseGroup?.HasValue() == true;
            }
            return false;
        }

        [DataMember(Order = 10)]
        public KeyGroup KeyGroup { get; set; }
        public bool ShouldSerializeKeyGroup()
        {
            if (MappingGroup.Equals(MappingGroup.Keyboard))
            {
                return KeyGroup?.HasValue() == true;
            }
            return false;
        }

        [DataMember(Order = 11)]
        public SensitivityGroup SensitivityGroup { get; set; }
        public bool ShouldSerializeSensitivityGroup()
        {
            if (MappingGroup.Equals(MappingGroup.Sensitivity))
            {
                return SensitivityGroup?.HasValue() == true;
            }
            return false;
        }

        /// <summary>
        /// Named ProfileGroup though its type is Profile. The ShouldSerialize pattern is matched on
        /// the property name, so the method below must be ShouldSerializeProfileGroup.
        /// </summary>
        [DataMember(Order = 12)]
        public Profile ProfileGroup { get; set; }
        public bool ShouldSerializeProfileGroup()
        {
            if (MappingGroup.Equals(MappingGroup.Profile))
            {
                return ProfileGroup?.HasValue() == true;
            }
            return false;
        }

        [DataMember(Order = 13)]
        public MacroGroup MacroGroup { get; set; }
        public bool ShouldSerializeMacroGroup()
        {
            if (MappingGroup.Equals(MappingGroup.Macro))
            {
                return MacroGroup?.HasValue() == true;
            }
            return false;
        }

        [DataMember(Order = 14)]
        public LaunchGroup LaunchGroup { get; set; }
        public bool ShouldSerializeLaunchGroup()
        {
            if (MappingGroup.Equals(MappingGroup.Launch))
            {
                return LaunchGroup?.HasValue() == true;
            }
            return false;
        }

        [DataMember(Order = 15)]
        public MultimediaGroup MultimediaGroup { get; set; }
        public bool ShouldSerializeMultimediaGroup()
        {
            if (MappingGroup.Equals(MappingGroup.Multimedia))
            {
                return MultimediaGroup?.HasValue() == true;
            }
            return false;
        }

        [DataMember(Order = 16)]
        public Windows8CharmsGroup Windows8CharmsGroup { get; set; }
        public bool ShouldSerializeWindows8CharmsGroup()
        {
            if (MappingGroup.Equals(MappingGroup.Win8Charms))
            {
                return Windows8CharmsGroup?.HasValue() == true;
            }
            return false;
        }

        [DataMember(Order = 17)]
        public WindowsShortcutGroup WindowsShortcutGroup { get; set; }
        /// <summary>
        /// The enum member Win8Shortcuts pairs with WindowsShortcutGroup, and Win8Charms with
        /// Windows8CharmsGroup. These pairs are matched only by hand, here, in IsSameAssignment and
        /// in ToString.
        /// </summary>
        public bool ShouldSerializeWindowsShortcutGroup()
        {
            if (MappingGroup.Equals(MappingGroup.Win8Shortcuts))
            {
                return WindowsShortcutGroup?.HasValue() == true;
            }
            return false;
        }

        [DataMember(Order = 18)]
        public TextBlockGroup TextBlockGroup { get; set; }
        public bool ShouldSerializeTextBlockGroup()
        {
            if (MappingGroup.Equals(MappingGroup.TextBlock))
            {
                return TextBlockGroup?.HasValue() == true;
            }
            return false;
        }

        [DataMember(Order = 19)]
        public KeymapGroup KeymapGroup { get; set; }
        public bool ShouldSerializeKeymapGroup()
        {
            if (MappingGroup.Equals(MappingGroup.Keymap))
            {
                return KeymapGroup?.HasValue() == true;
            }
            return false;
        }

        [DataMember(Order = 20)]
        public InterDeviceGroup InterDeviceGroup { get; set; }
        public bool ShouldSerializeInterDeviceGroup()
        {
            if (MappingGroup.Equals(MappingGroup.Interdevice))
            {
                return InterDeviceGroup?.HasValue() == true;
            }
            return false;
        }

        /// <summary>
        /// Typed as LightingEffects from the lighting library, but selected by
        /// MappingGroup.Lightpac like the other groups.
        /// </summary>
        [DataMember(Order = 21)]
        public LightingEffects LightpacGroup { get; set; }
        public bool ShouldSerializeLightpacGroup()
        {
            if (MappingGroup.Equals(MappingGroup.Lightpac))
            {
                return LightpacGroup?.HasValue() == true;
            }
            return false;
        }

        /// <summary>
        /// Although it is an input, Order 22 places its element after the action groups in
        /// data-contract output.
        /// </summary>
        [DataMember(Order = 22)]
        [DefaultValue(DPADInput.Invalid)]
        public DPADInput DPADInput { get; set; }
        public bool ShouldSerializeDPADInput()
        {
            if (InputType.Equals(InputType.DPADInput))
            {
                return !DPADInput.Equals(DPADInput.Invalid);
            }
            return false;
        }

        [DataMember(Order = 23)]
        public JoystickGroup JoystickGroup { get; set; }
        public bool ShouldSerializeJoystickGroup()
        {
            if (MappingGroup.Equals(MappingGroup.Joystick))
            {
                return JoystickGroup?.HasValue() == true;
            }
            return false;
        }

        /// <summary>
        /// Distinct from IsHyperShift at Order 2: only serialization touches this flag. Reset, the
        /// copy constructor, equality, hashing and ToString neither read nor set it, so it stays
        /// false unless assigned or read from data.
        /// </summary>
        [DataMember(Order = 24)]
        [DefaultValue(false)]
        public bool IsHypershiftMapping { get; set; }

        /// <summary>
        /// Reset sets every reference member to a new empty instance, so no group is null after
        /// construction.
        /// </summary>
        public Mapping()
        {
            Reset();
        }

        /// <summary>
        /// Copies the group references rather than duplicating them, so edits to a nested group
        /// show in both mappings.
        /// </summary>
        public Mapping(Mapping other)
        {
            // other must not be null, or reading its first member throws. This constructor does
            // not call Reset, so a null group in other stays null here. IsHypershiftMapping is not
            // among the copied members, so the new instance keeps false there.
            IsDefault = other.IsDefault;
            IsHyperShift = other.IsHyperShift;
            MappingGroup = other.MappingGroup;
            InputType = other.InputType;
            DKMInput = other.DKMInput;
            MouseInput = other.MouseInput;
            KeyInput = other.KeyInput;
            ControllerInput = other.ControllerInput;
            DPADInput = other.DPADInput;
            MouseGroup = other.MouseGroup;
            KeyGroup = other.KeyGroup;
            SensitivityGroup = other.SensitivityGroup;
            ProfileGroup = other.ProfileGroup;
            MacroGroup = other.MacroGroup;
            LaunchGroup = other.LaunchGroup;
            MultimediaGroup = other.MultimediaGroup;
            Windows8CharmsGroup = other.Windows8CharmsGroup;
            WindowsShortcutGroup = other.WindowsShortcutGroup;
            TextBlockGroup = other.TextBlockGroup;
            KeymapGroup = other.KeymapGroup;
            InterDeviceGroup = other.InterDeviceGroup;
            LightpacGroup = other.LightpacGroup;
            JoystickGroup = other.JoystickGroup;
        }

        /// <summary>
        /// Explicit interface implementation: callers holding an ICloneable get an object, while
        /// callers holding a Mapping reach the typed Clone below; both return the same result.
        /// </summary>
        object ICloneable.Clone()
        {
            return Clone();
        }

        public Mapping Clone()
        {
            // Copy is an extension method from Contract.Common. This path, not the copy
            // constructor, is what both Clone entry points use.
            return this.Copy();
        }

        /// <summary>
        /// IsDefault returns to true; every other field goes back to Invalid or a fresh empty
        /// group.
        /// </summary>
        public void Reset()
        {
            IsDefault = true;
            IsHyperShift = false;
            MappingGroup = MappingGroup.Invalid;
            InputType = InputType.Invalid;
            DKMInput = DKMInput.Invalid;
            MouseInput = MouseInput.Invalid;
            // A new empty KeyInput rather than null keeps SelectedInputHashCode and IsSameKey from
            // dereferencing null after Reset if InputType is later set to KeyInput.
            KeyInput = new KeyInput();
            ControllerInput = ControllerInput.Invalid;
            DPADInput = DPADInput.Invalid;
            MouseGroup = new MouseGroup();
            KeyGroup = new KeyGroup();
            SensitivityGroup = new SensitivityGroup();
            ProfileGroup = new Profile();
            MacroGroup = new MacroGroup();
            LaunchGroup = new LaunchGroup();
            MultimediaGroup = new MultimediaGroup();
            Windows8CharmsGroup = new Windows8CharmsGroup();
            WindowsShortcutGroup = new WindowsShortcutGroup();
            TextBlockGroup = new TextBlockGroup();
            KeymapGroup = new KeymapGroup();
            InterDeviceGroup = new InterDeviceGroup();
            LightpacGroup = new LightingEffects();
            JoystickGroup = new JoystickGroup();
        }

        /// <summary>
        /// IsDefault and the contents of the action groups are not hashed. Mappings with the same
        /// key and group but different actions therefore share a hash and are told apart by Equals.
        /// </summary>
        public override Int32 GetHashCode()
        {
            // unchecked lets the multiply-add chain wrap instead of throwing in checked builds.
            // Trace: 19 * 87 = 1653; with IsHyperShift false (hash 0) the first product is 1653 *
            // 87 = 143811. The MappingGroup hash is then added and the sum multiplied by 87 again,
            // and so on for InputType and the selected input.
            unchecked
            {
                // Only fields that Equals compares are hashed, and only the input selected by
                // InputType, so equal mappings always hash alike. A selected KeyInput must not be null here.
                return (((unchecked(19 * 87) + IsHyperShift.GetHashCode()) * 87 + MappingGroup.GetHashCode()) * 87 + InputType.GetHashCode()) * 87 + SelectedInputHashCode();
            }
        }

        private Int32 SelectedInputHashCode()
        {
            // Each case hashes the same member that IsSameKey compares for that InputType. Keeping
            // the two switches in step keeps equal mappings hashing alike.
            switch (InputType)
            {
                case InputType.DKMInput:
                    return DKMInput.GetHashCode();
                case InputType.MouseInput:
                    return MouseInput.GetHashCode();
                case InputType.KeyInput:
                    return KeyInput.GetHashCode();
                case InputType.ControllerInput:
                    return ControllerInput.GetHashCode();
                case InputType.DPADInput:
                    return DPADInput.GetHashCode();
                default:
                    // Invalid and any unnamed InputType end here. IsSameKey never matches those,
                    // so a constant 0 cannot give equal mappings different hashes.
                    return 0;
            }
        }

        public override bool Equals(Object obj)
        {
            // The as cast turns null and any non-Mapping argument into null, which the typed
            // overload rejects with false.
            return Equals(obj as Mapping);
        }

        public bool Equals(Mapping other)
        {
            // Equality requires both the same physical key (including the HyperShift layer) and
            // the same assigned action.
            return other != null && IsSameKey(other) && IsSameAssignment(other);
        }

        /// <summary>
        /// Builds a six-line description: IsDefault, IsHyperShift, the two selector names, then the
        /// selected key and its assignment.
        /// </summary>
        public override String ToString()
        {
            String input = "Input - ";
            String assign = "Assignment - ";

            // Unknown enum values fall through to an empty string instead of throwing.
            switch (InputType)
            {
                case InputType.Invalid:
                    input = "Invalid Input";
                    break;
                case InputType.DKMInput:
                    input = DKMInput.ToString();
                    break;
                case InputType.MouseInput:
                    input = MouseInput.ToString();
                    break;
                case InputType.KeyInput:
                    input = KeyInput.ToString();
                    break;
                case InputType.ControllerInput:
                    input = ControllerInput.ToString();
                    break;
                case InputType.DPADInput:
                    input = DPADInput.ToString();
                    break;
                default:
                    input = String.Empty;
                    break;
            }

            switch (MappingGroup)
            {
                case MappingGroup.Invalid:
                    assign = "Invalid Assigment";
                    break;
                case MappingGroup.Disable:
                    assign = "Disabled";
                    break;
                case MappingGroup.Mouse:
                    // A null group produces a null string here, which concatenates as empty in the
                    // result.
                    assign = MouseGroup?.ToString();
                    break;
                case MappingGroup.Keyboard:
                    assign = KeyGroup?.ToString();
                    break;
                case MappingGroup.Sensitivity:
                    assign = SensitivityGroup?.ToString();
                    break;
                case MappingGroup.Macro:
                    assign = MacroGroup?.ToString();
                    break;
                case MappingGroup.Profile:
                    assign = ProfileGroup?.ToString();
                    break;
                case MappingGroup.Interdevice:
                    assign = InterDeviceGroup?.ToString();
                    break;
                case MappingGroup.Keymap:
                    assign = KeymapGroup?.ToString();
                    break;
                case MappingGroup.Joystick:
                    assign = JoystickGroup?.ToString();
                    break;
                case MappingGroup.Multimedia:
                    assign = MultimediaGroup?.ToString();
                    break;
                case MappingGroup.Win8Charms:
                    // Unlike the other cases, this one uses an explicit null check, so with a null
                    // Windows8CharmsGroup assign keeps its starting text "Assignment - " instead
                    // of becoming null.
                    if(Windows8CharmsGroup != null)
                        assign = Windows8CharmsGroup.ToString();
                    break;
                case MappingGroup.Win8Shortcuts:
                    assign = WindowsShortcutGroup?.ToString();
                    break;
                case MappingGroup.TextBlock:
                    assign = TextBlockGroup?.ToString();
                    break;
                case MappingGroup.HyperShift:
                    assign = "HyperShift";
                    break;
                case MappingGroup.Lightpac:
                    assign = LightpacGroup?.ToString();
                    break;
                // Launch and Gamepad have no case above and land here with an empty assignment,
                // even though a Launch mapping has a LaunchGroup.
                default:
                    assign = String.Empty;
                    break;
            }
            // Bools and enums concatenate as their names. For example, a reset mapping prints
            // IsDefault :True, IsHyperShift: False, Mapping Group: Invalid, Input Type: Invalid,
            // Key: Invalid Input and Key Assignment: Invalid Assigment on six lines.
            return "IsDefault :" + IsDefault + Environment.NewLine + "IsHyperShift: " + IsHyperShift + Environment.NewLine + "Mapping Group: " + MappingGroup
                    + Environment.NewLine + "Input Type: " + InputType + Environment.NewLine + "Key: " + input + Environment.NewLine + "Key Assignment: " + assign;
        }

        /// <summary>
        /// mapping must not be null, because its InputType is read before any check. Equals guards
        /// against null before calling this.
        /// </summary>
        public bool IsSameKey(Mapping mapping)
        {
            // A key on the HyperShift layer never matches the same key on the base layer.
            if (InputType != mapping.InputType || IsHyperShift != mapping.IsHyperShift)
            {
                return false;
            }

            // After the guard both InputTypes match, so switching on the argument's value is the
            // same as switching on this one.
            switch (mapping.InputType)
            {
                // Invalid inputs never match, not even each other, so two reset mappings are not
                // equal.
                case InputType.Invalid:
                    {
                        return false;
                    }
                case InputType.DKMInput:
                    {
                        return DKMInput.Equals(mapping.DKMInput);
                    }
                case InputType.MouseInput:
                    {
                        return MouseInput.Equals(mapping.MouseInput);
                    }
                case InputType.KeyInput:
                    {
                        // KeyInput is a reference type; a null KeyInput on this mapping throws
                        // here.
                        return KeyInput.Equals(mapping.KeyInput);
                    }
                case InputType.ControllerInput:
                    {
                        return ControllerInput.Equals(mapping.ControllerInput);

                    }
                case InputType.DPADInput:
                    {
                        return DPADInput.Equals(mapping.DPADInput);
                    }
            }
            // Reached only for InputType values that no case names.
            return false;
        }

        /// <summary>
        /// mapping must not be null. Equals calls this only after IsSameKey succeeds, so within
        /// Equals the keys already match and this compares only the actions.
        /// </summary>
        public bool IsSameAssignment(Mapping mapping)
        {
            if(MappingGroup != mapping.MappingGroup)
            {
                return false;
            }

            // Disable and HyperShift carry no data, so matching groups suffice. Gamepad and
            // unlisted groups, including Invalid, always compare unequal.
            switch(MappingGroup)
            {
                case MappingGroup.Disable:
                case MappingGroup.HyperShift:
                    {
                        return true;
                    }
                case MappingGroup.Gamepad:
                    {
                        return false;
                    }
                case MappingGroup.Mouse:
                    {
                        // The null-conditional with == true turns a null group on this side into
                        // false rather than an exception.
                        return MouseGroup?.Equals(mapping.MouseGroup) == true;
                    }
                // Group equality is delegated to each group type's own Equals. A null group on the
                // argument's side is passed straight to that Equals, which decides the result.
                case MappingGroup.Keyboard:
                    {
                        return KeyGroup?.Equals(mapping.KeyGroup) == true;
                    }
                case MappingGroup.Sensitivity:
                    {
                        return SensitivityGroup?.Equals(mapping.SensitivityGroup) == true;
                    }
                case MappingGroup.Macro:
                    {
                        return MacroGroup?.Equals(mapping.MacroGroup) == true;
                    }
                case MappingGroup.Profile:
                    {
                        return ProfileGroup?.Equals(mapping.ProfileGroup) == true;
                    }
                case MappingGroup.Launch:
                    {
                        return LaunchGroup?.Equals(mapping.LaunchGroup) == true;
                    }
                case MappingGroup.Interdevice:
                    {
                        return InterDeviceGroup?.Equals(mapping.InterDeviceGroup) == true;
                    }
                case MappingGroup.Keymap:
                    {
                        return KeymapGroup?.Equals(mapping.KeymapGroup) == true;
                    }
                case MappingGroup.Multimedia:
                    {
                        return MultimediaGroup?.Equals(mapping.MultimediaGroup) == true;
                    }
                case MappingGroup.Win8Charms:
                    {
                        return Windows8CharmsGroup?.Equals(mapping.Windows8CharmsGroup) == true;
                    }
                case MappingGroup.Win8Shortcuts:
                    {
                        return WindowsShortcutGroup?.Equals(mapping.WindowsShortcutGroup) == true;
                    }
                case MappingGroup.TextBlock:
                    {
                        return TextBlockGroup?.Equals(mapping.TextBlockGroup) == true;
                    }
                case MappingGroup.Lightpac:
                    {
                        return LightpacGroup?.Equals(mapping.LightpacGroup) == true;
                    }
                case MappingGroup.Joystick:
                    {
                        return JoystickGroup?.Equals(mapping.JoystickGroup) == true;
                    }
            }
            return false;
        }
    }
}
