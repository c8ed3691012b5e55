/*
 * Defines the serializable value types behind key-style mappings: a turbo setting, a text block, a
 * raw key assignment, Windows charm, shortcut and multimedia selections, a launch target, a HID
 * key input, and KeyGroup, which pairs a KeyAssignment with a TurboMode. Each type sets its
 * defaults in the parameterless constructor and offers a HasValue test for whether it carries a
 * real setting. Each also has a copy constructor, field-by-field Equals and a hash seeded with 19
 * and stepped by 87. KeyGroup's ShouldSerialize methods call the nested HasValue tests, so an
 * unset key or a turbo that is off is left out of serialized output. KeyGroup.HasValue depends on
 * the key alone.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace Contract.MappingsLib
{
    [Serializable()]
    [DataContract]
    public class TurboMode : ICloneable, IEquatable<TurboMode>
    {
        [DataMember(Order = 1)]
        [DefaultValue(false)]
        public bool IsTurbo { get; set; }

        /// <summary>
        /// This 7 must stay equal to the constructor's value. A serializer that skips
        /// default-valued members writes nothing for 7, and on reading only the constructor
        /// restores it.
        /// </summary>
        [DataMember(Order = 2)]
        [DefaultValue(7)]
        public int KeysPerSecond { get; set; }


        public TurboMode() {
            IsTurbo = false;
            KeysPerSecond = 7;
        }

        #region ICloneable Members

        object ICloneable.Clone()
        {
            return (Clone());
        }

        /**
         * @returns deep copy of this object.
         *
         * Note: we can't use copy constructor as inheritance results
         * in calling the super class constructor
         */
        public TurboMode Clone()
        {
            return (this.Copy());
        }

        #endregion

        /// <summary>
        /// Only IsTurbo decides. A changed KeysPerSecond with turbo off still reports no value, and
        /// KeyGroup then leaves the whole TurboMode out of its output, losing that rate.
        /// </summary>
        public bool HasValue()
        {
            return (!IsTurbo.Equals(false));
        }

        /**
         * @param other TurboMode to copy
         */
        public TurboMode(TurboMode other)
        {
            // Both fields are value types, so this is already a full copy.
            IsTurbo = other.IsTurbo;
            KeysPerSecond = other.KeysPerSecond;
        }

        /// <summary>
        /// For a default TurboMode, false hashes to 0 and 7 hashes to 7. That gives 19 * 87 + 0 =
        /// 1653, then 1653 * 87 + 7 = 143818. Turning turbo on adds 87 to the final value, giving
        /// 143905.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                int hash = 19;
                hash = hash * 87 + IsTurbo.GetHashCode();
                hash = hash * 87 + KeysPerSecond.GetHashCode();

                return (hash);
            }
        }

        public override bool Equals(object obj)
        {
            var other = obj as TurboMode;
            if (other == null)
            {
                return (false);
            }

            return (Equals(other));
        }

        /// <summary>
        /// IsTurbo is compared first, then KeysPerSecond. Two disabled turbos with different rates
        /// are therefore unequal even though neither HasValue.
        /// </summary>
        public bool Equals(TurboMode other)
        {
            if (other != null)
            {
                if (IsTurbo.Equals(other.IsTurbo))
                {
                    return (KeysPerSecond.Equals(other.KeysPerSecond));
                }
            }

            return (false);
        }

        public override string ToString()
        {
            return ("IsTurbo: " + IsTurbo + Environment.NewLine
                + "KeysPerSecond: " + KeysPerSecond);
        }
    }

    [Serializable()]
    [DataContract]
    public class TextBlockGroup : ICloneable, IEquatable<TextBlockGroup>
    {
        [DataMember(Order = 1)]
        [DefaultValue("")]
        public string Text { get; set; }

        [DataMember(Order = 2)]
        public Guid Id { get; set; }

        #region ShouldSerialize

        /// <summary>
        /// Id is written only when it is not Guid.Empty. The reader's constructor then supplies
        /// Guid.Empty for a missing Id.
        /// </summary>
        public bool ShouldSerializeId()
        {
            return (!Id.Equals(Guid.Empty));
        }

        #endregion

        public TextBlockGroup()
        {
            Text = string.Empty;
            Id = Guid.Empty;
        }

        #region ICloneable Members

        object ICloneable.Clone()
        {
            return (Clone());
        }

        /**
         * @returns deep copy of this object.
         *
         * Note: we can't use copy constructor as inheritance results
         * in calling the super class constructor
         */
        public TextBlockGroup Clone()
        {
            return (this.Copy());
        }

        #endregion

        /// <summary>
        /// Presence depends on Id alone, so a block with text but an empty Id reports no value. The
        /// test is the same one that decides whether Id is serialized.
        /// </summary>
        public bool HasValue()
        {
            return (!Id.Equals(Guid.Empty));
        }

        /**
         * @param other TextBlockGroup to copy
         */
        public TextBlockGroup(TextBlockGroup other)
        {
            // Strings are immutable, so sharing the Text reference is as good as copying it.
            Text = other.Text;
            Id = other.Id;
        }

        /// <summary>
        /// Relies on Text being non-null, as the constructor leaves it. The string hash is folded
        /// in before Id's, in the same 19/87 scheme.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                int hash = 19;
                hash = hash * 87 + Text.GetHashCode();
                hash = hash * 87 + Id.GetHashCode();

                return (hash);
            }
        }

        public override bool Equals(object obj)
        {
            var other = obj as TextBlockGroup;
            if (other == null)
            {
                return (false);
            }

            return (Equals(other));
        }

        /// <summary>
        /// Text goes through string.Equals(string), which is ordinal and case-sensitive, so texts
        /// differing only in case are unequal. Id is checked only after the texts match.
        /// </summary>
        public bool Equals(TextBlockGroup other)
        {
            if (other != null)
            {
                if (Text.Equals(other.Text))
                {
                    return (Id.Equals(other.Id));
                }
            }

            return (false);
        }

        public override string ToString()
        {
            return ("Text: " + Text + Environment.NewLine
                + "Id: " + Id);
        }
    }

    [Serializable()]
    [DataContract]
    public class KeyAssignment : ICloneable, IEquatable<KeyAssignment>
    {
        [DataMember(Order = 1)]
        [DefaultValue(0)]
        public ushort Scancode { get; set; }

        [DataMember(Order = 2)]
        [DefaultValue(0)]
        public ushort VirtualKey { get; set; }

        [DataMember(Order = 3)]
        [DefaultValue(Modifier.None)]
        public Modifier Modifier { get; set; }

        [DataMember(Order = 4)]
        [DefaultValue(ExtendedKey.None)]
        public ExtendedKey ExtendedKey { get; set; }


        /// <summary>
        /// These four values match the DefaultValue attributes above, so a member omitted for being
        /// default reads back as the same value.
        /// </summary>
        public KeyAssignment() {
            Scancode = 0;
            VirtualKey = 0;
            Modifier = Modifier.None;
            ExtendedKey = ExtendedKey.None;
        }

        #region ICloneable Members

        object ICloneable.Clone()
        {
            return (Clone());
        }

        /**
         * @returns deep copy of this object.
         *
         * Note: we can't use copy constructor as inheritance results
         * in calling the super class constructor
         */
        public KeyAssignment Clone()
        {
            return (this.Copy());
        }

        #endregion

        /// <summary>
        /// Only Scancode decides. An assignment with a VirtualKey, Modifier or ExtendedKey but
        /// Scancode 0 reports no value. KeyGroup then omits the assignment and itself reports no
        /// value.
        /// </summary>
        public bool HasValue()
        {
            return (!Scancode.Equals(0));
        }

        /**
         * @param other KeyAssignment to copy
         */
        public KeyAssignment(KeyAssignment other)
        {
            // All four fields are value types, so the copy is complete and independent.
            Scancode = other.Scancode;
            VirtualKey = other.VirtualKey;
            Modifier = other.Modifier;
            ExtendedKey = other.ExtendedKey;
        }

        /// <summary>
        /// Covers the same four fields Equals compares, in declaration order, so equal assignments
        /// hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked {
                int hash = 19;
                hash = hash * 87 + Scancode.GetHashCode();
                hash = hash * 87 + VirtualKey.GetHashCode();
                hash = hash * 87 + Modifier.GetHashCode();
                hash = hash * 87 + ExtendedKey.GetHashCode();

                return (hash);
            }
        }

        public override bool Equals(Object obj)
        {
            var other = obj as KeyAssignment;
            if (other == null) {
                return (false);
            }

            return (Equals(other));
        }

        /// <summary>
        /// Stops at the first mismatch, in the order Scancode, VirtualKey, Modifier, ExtendedKey. A
        /// null other gives false.
        /// </summary>
        public bool Equals(KeyAssignment other)
        {
            if (other != null)
            {
                if (Scancode.Equals(other.Scancode))
                {
                    if (VirtualKey.Equals(other.VirtualKey))
                    {
                        if (Modifier.Equals(other.Modifier))
                        {
                            return (ExtendedKey.Equals(other.ExtendedKey));
                        }
                    }
                }
            }

            return (false);
        }

        public override String ToString()
        {
            return ("Scancode: " + Scancode + Environment.NewLine
                + "VirtualKey: " + VirtualKey + Environment.NewLine
                + "Modifier : " + Modifier + Environment.NewLine
                + "Extended Key: " + ExtendedKey);
        }
    }

    [Serializable()]
    [DataContract]
    public class Windows8CharmsGroup : ICloneable, IEquatable<Windows8CharmsGroup>
    {
        [DataMember(Order = 1)]
        [DefaultValue(Windows8CharmsAssignment.Invalid)]
        public Windows8CharmsAssignment Windows8CharmsAssignment { get; set; }

        public Windows8CharmsGroup()
        {
            // Invalid is both the constructor value and the DefaultValue, so an unset selection is
            // omitted on write and restored as Invalid on read.
            Windows8CharmsAssignment = Windows8CharmsAssignment.Invalid;
        }

        #region ICloneable Members

        object ICloneable.Clone()
        {
            return (Clone());
        }

        /**
         * @returns deep copy of this object.
         *
         * Note: we can't use copy constructor as inheritance results
         * in calling the super class constructor
         */
        public Windows8CharmsGroup Clone()
        {
            return (this.Copy());
        }

        #endregion

        /// <summary>
        /// Any value other than Invalid counts as set.
        /// </summary>
        public bool HasValue()
        {
            return (!Windows8CharmsAssignment.Equals(Windows8CharmsAssignment.Invalid));
        }

        /**
         * @param other Windows8CharmsGroup to copy
         */
        public Windows8CharmsGroup(Windows8CharmsGroup other)
        {
            Windows8CharmsAssignment = other.Windows8CharmsAssignment;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int hash = 19;
                // With one field, the result is 19 * 87 = 1653 plus the enum value's hash, so
                // distinct assignments give distinct hashes.
                hash = hash * 87 + Windows8CharmsAssignment.GetHashCode();

                return (hash);
            }
        }

        public override bool Equals(object obj)
        {
            var other = obj as Windows8CharmsGroup;
            if (other == null)
            {
                return (false);
            }

            return (Equals(other));
        }

        /// <summary>
        /// Equality reduces to comparing the single enum. A null other gives false.
        /// </summary>
        public bool Equals(Windows8CharmsGroup other)
        {
            if (other != null)
            {
                return (Windows8CharmsAssignment.Equals(other.Windows8CharmsAssignment));
            }

            return (false);
        }

        public override string ToString()
        {
            return ("Windows 8 Charms Assignment: " + Windows8CharmsAssignment);
        }
    }

    [Serializable()]
    [DataContract]
    public class WindowsShortcutGroup : ICloneable, IEquatable<WindowsShortcutGroup>
    {
        [DataMember(Order = 1)]
        [DefaultValue(WindowsShortcutAssignment.Invalid)]
        public WindowsShortcutAssignment WindowsShortcutAssignment { get; set; }

        public WindowsShortcutGroup()
        {
            // As with the charms group, Invalid marks an unset shortcut and matches the
            // DefaultValue attribute.
            WindowsShortcutAssignment = WindowsShortcutAssignment.Invalid;
        }

        #region ICloneable Members

        object ICloneable.Clone()
        {
            return (Clone());
        }

        /**
         * @returns deep copy of this object.
         *
         * Note: we can't use copy constructor as inheritance results
         * in calling the super class constructor
         */
        public WindowsShortcutGroup Clone()
        {
            return (this.Copy());
        }

        #endregion

        public bool HasValue()
        {
            // Any shortcut other than Invalid counts as set.
            return (!WindowsShortcutAssignment.Equals(WindowsShortcutAssignment.Invalid));
        }

        /**
         * @param other WindowsShortcutGroup to copy
         */
        public WindowsShortcutGroup(WindowsShortcutGroup other)
        {
            WindowsShortcutAssignment = other.WindowsShortcutAssignment;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int hash = 19;
                hash = hash * 87 + WindowsShortcutAssignment.GetHashCode();

                return (hash);
            }
        }

        public override bool Equals(object obj)
        {
            var other = obj as WindowsShortcutGroup;
            if (other == null)
            {
                return (false);
            }

            return (Equals(other));
        }

        /// <summary>
        /// Compares the single enum field. A null other gives false.
        /// </summary>
        public bool Equals(WindowsShortcutGroup other)
        {
            if (other != null)
            {
                return (WindowsShortcutAssignment.Equals(other.WindowsShortcutAssignment));
            }

            return (false);
        }

        public override string ToString()
        {
            return ("Windows Shortcut Assignment: " + WindowsShortcutAssignment);
        }
    }

    [Serializable()]
    [DataContract]
    public class MultimediaGroup : ICloneable, IEquatable<MultimediaGroup>
    {
        [DataMember(Order = 1)]
        [DefaultValue(MultimediaAssignment.Invalid)]
        public MultimediaAssignment MultimediaAssignment { get; set; }

        public MultimediaGroup()
        {
            // Invalid marks an unset multimedia action and matches the DefaultValue attribute.
            MultimediaAssignment = MultimediaAssignment.Invalid;
        }

        #region ICloneable Members

        object ICloneable.Clone()
        {
            return (Clone());
        }

        /**
         * @returns deep copy of this object.
         *
         * Note: we can't use copy constructor as inheritance results
         * in calling the super class constructor
         */
        public MultimediaGroup Clone()
        {
            return (this.Copy());
        }

        #endregion

        public bool HasValue()
        {
            // Any multimedia value other than Invalid counts as set.
            return (!MultimediaAssignment.Equals(MultimediaAssignment.Invalid));
        }

        /**
         * @param other MultimediaGroup to copy
         */
        public MultimediaGroup(MultimediaGroup other)
        {
            MultimediaAssignment = other.MultimediaAssignment;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int hash = 19;
                hash = hash * 87 + MultimediaAssignment.GetHashCode();

                return (hash);
            }
        }

        public override bool Equals(object obj)
        {
            var other = obj as MultimediaGroup;
            if (other == null)
            {
                return (false);
            }

            return (Equals(other));
        }

        /// <summary>
        /// Compares the single enum field. A null other gives false.
        /// </summary>
        public bool Equals(MultimediaGroup other)
        {
            if (other != null)
            {
                return (MultimediaAssignment.Equals(other.MultimediaAssignment));
            }

            return (false);
        }

        public override string ToString()
        {
            return ("Multimedia Assignment: " + MultimediaAssignment);
        }
    }

    [Serializable()]
    [DataContract]
    public class LaunchGroup : ICloneable, IEquatable<LaunchGroup>
    {
        [DataMember(Order = 1)]
        [DefaultValue("")]
        public string Url { get; set; }

        [DataMember(Order = 2)]
        [DefaultValue("")]
        public string Path { get; set; }

        [DataMember(Order = 3)]
        public Guid Id { get; set; }

        #region ShouldSerialize

        /// <summary>
        /// As in TextBlockGroup, Id is written only when it is not Guid.Empty.
        /// </summary>
        public bool ShouldSerializeId()
        {
            return (!Id.Equals(Guid.Empty));
        }

        #endregion

        /// <summary>
        /// Url and Path start non-null, which GetHashCode and Equals rely on when they call into
        /// them.
        /// </summary>
        public LaunchGroup()
        {
            Url = string.Empty;
            Path = string.Empty;
            Id = Guid.Empty;
        }

        #region ICloneable Members

        object ICloneable.Clone()
        {
            return (Clone());
        }

        /**
         * @returns deep copy of this object.
         *
         * Note: we can't use copy constructor as inheritance results
         * in calling the super class constructor
         */
        public LaunchGroup Clone()
        {
            return (this.Copy());
        }

        #endregion

        /// <summary>
        /// Url and Path do not count: only a non-empty Id marks the launch target as set. This
        /// matches ShouldSerializeId, so a target either has a value and writes its Id, or does
        /// neither.
        /// </summary>
        public bool HasValue()
        {
            return (!Id.Equals(Guid.Empty));
        }

        /**
         * @param other LaunchGroup to copy
         */
        public LaunchGroup(LaunchGroup other)
        {
            // The strings are immutable and Guid is a value type, so the copy shares nothing
            // mutable with other.
            Url = other.Url;
            Path = other.Path;
            Id = other.Id;
        }

        /// <summary>
        /// Folds Url, Path and Id in that order. Both strings must be non-null here.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                int hash = 19;
                hash = hash * 87 + Url.GetHashCode();
                hash = hash * 87 + Path.GetHashCode();
                hash = hash * 87 + Id.GetHashCode();

                return (hash);
            }
        }

        public override bool Equals(object obj)
        {
            var other = obj as LaunchGroup;
            if (other == null)
            {
                return (false);
            }

            return (Equals(other));
        }

        /// <summary>
        /// Url, Path and Id must all match. The string comparisons are ordinal and case-sensitive.
        /// </summary>
        public bool Equals(LaunchGroup other)
        {
            if (other != null)
            {
                if (Url.Equals(other.Url))
                {
                    if (Path.Equals(other.Path))
                    {
                        return (Id.Equals(other.Id));
                    }
                }
            }

            return (false);
        }

        public override string ToString()
        {
            return ("Url: " + Url + Environment.NewLine
                +"Path: " + Path + Environment.NewLine
                + "Id: " + Id);
        }
    }

    [Serializable()]
    [DataContract]
    public class KeyInput : ICloneable, IEquatable<KeyInput>
    {
        [DataMember(Order = 1)]
        [DefaultValue(0)]
        public ushort HID_Page { get; set; }

        [DataMember(Order = 2)]
        [DefaultValue(0)]
        public ushort HID_Id { get; set; }

        [DataMember(Order = 3)]
        [DefaultValue(ExtendedKey.None)]
        public ExtendedKey ExtendedKey { get; set; }


        /// <summary>
        /// All three fields start at their "none" values, so a new input reports no value from
        /// HasValue.
        /// </summary>
        public KeyInput()
        {
            HID_Page = 0;
            HID_Id = 0;
            ExtendedKey = ExtendedKey.None;
        }

        #region ICloneable Members

        object ICloneable.Clone()
        {
            return (Clone());
        }

        /**
         * @returns deep copy of this object.
         *
         * Note: we can't use copy constructor as inheritance results
         * in calling the super class constructor
         */
        public KeyInput Clone()
        {
            return (this.Copy());
        }

        #endregion

        /// <summary>
        /// Returns false only when HID_Page and HID_Id are both 0 and ExtendedKey is None. For
        /// example, page 0 and id 0 with an ExtendedKey set gives true at the inner test. Page 7
        /// with id 0 skips both tests and gives true at the final return.
        /// </summary>
        public bool HasValue()
        {
            if (HID_Page.Equals(0))
            {
                if (HID_Id.Equals(0))
                {
                    return (! ExtendedKey.Equals(ExtendedKey.None));
                }
            }

            return true;
        }

        /**
         * @param other KeyInput to copy
         */
        public KeyInput(KeyInput other)
        {
            // The three fields are value types, so the copy is independent of other.
            HID_Page = other.HID_Page;
            HID_Id = other.HID_Id;
            ExtendedKey = other.ExtendedKey;
        }

        /// <summary>
        /// Combines page, id and extended key in the same order Equals checks them.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked {
                int hash = 19;
                hash = hash * 87 + HID_Page.GetHashCode();
                hash = hash * 87 + HID_Id.GetHashCode();
                hash = hash * 87 + ExtendedKey.GetHashCode();

                return (hash);
            }
        }

        public override bool Equals(Object obj)
        {
            var other = obj as KeyInput;
            if (other == null) {
                return (false);
            }

            return (Equals(other));
        }

        /// <summary>
        /// Stops at the first mismatch, in the order HID_Page, HID_Id, ExtendedKey. A null other
        /// gives false.
        /// </summary>
        public bool Equals(KeyInput other)
        {
            if (other != null)
            {
                if (HID_Page.Equals(other.HID_Page))
                {
                    if (HID_Id.Equals(other.HID_Id))
                    {
                        return (ExtendedKey.Equals(other.ExtendedKey));
                    }
                }
            }

            return (false);
        }

        public override String ToString()
        {
            return ("HID_Page: " + HID_Page + Environment.NewLine
                + "HID_Id: " + HID_Id + Environment.NewLine
                + "Extended Key: " + ExtendedKey);
        }
    }

    [Serializable()]
    [DataContract]
    public class KeyGroup : ICloneable, IEquatable<KeyGroup>
    {

        [DataMember(Order = 1)]
        public KeyAssignment KeyAssignment { get; set; }

        #region ShouldSerialize

        /// <summary>
        /// If KeyAssignment is null, the null-conditional call yields null, and null == true is
        /// false. So a missing assignment, like one with Scancode 0, is not written.
        /// </summary>
        public bool ShouldSerializeKeyAssignment()
        {
            return KeyAssignment?.HasValue() == true;
        }

        #endregion

        [DataMember(Order = 2)]
        public TurboMode TurboMode { get; set; }

        #region ShouldSerialize

        /// <summary>
        /// TurboMode is written only when turbo is on. A custom KeysPerSecond alone does not cause
        /// it to be written.
        /// </summary>
        public bool ShouldSerializeTurboMode()
        {
            return TurboMode?.HasValue() == true;
        }

        #endregion

        /// <summary>
        /// Both nested objects start non-null, so Equals, GetHashCode and ToString can dereference
        /// them directly.
        /// </summary>
        public KeyGroup()
        {
            KeyAssignment = new KeyAssignment();
            TurboMode = new TurboMode();
        }

        #region ICloneable Members

        object ICloneable.Clone()
        {
            return (Clone());
        }

        /**
         * @returns deep copy of this object.
         *
         * Note: we can't use copy constructor as inheritance results
         * in calling the super class constructor
         */
        public KeyGroup Clone()
        {
            return (this.Copy());
        }

        #endregion

        public bool HasValue()
        {
            // Only the key counts. A group with turbo on but Scancode 0 reports no value.
            return ShouldSerializeKeyAssignment();
        }

        /**
         * @param other KeyGroup to copy
         */
        public KeyGroup(KeyGroup other)
        {
            // Each nested object is rebuilt through its own copy constructor, so changing the
            // copy's key or turbo leaves other untouched. A null nested object stays null.
            KeyAssignment = other.KeyAssignment == null ? null : new KeyAssignment(other.KeyAssignment);
            TurboMode = other.TurboMode == null ? null : new TurboMode(other.TurboMode);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int hash = 19;
                // The nested objects contribute their own value-based hashes, which matches Equals
                // comparing them by value.
                hash = hash * 87 + KeyAssignment.GetHashCode();
                hash = hash * 87 + TurboMode.GetHashCode();

                return (hash);
            }
        }

        public override bool Equals(object obj)
        {
            var other = obj as KeyGroup;
            if (other == null)
            {
                return (false);
            }

            return (Equals(other));
        }

        /// <summary>
        /// Nested comparisons go through KeyAssignment.Equals and TurboMode.Equals. So two groups
        /// built separately with matching values are equal, while a difference only in a disabled
        /// turbo's rate still makes them unequal.
        /// </summary>
        public bool Equals(KeyGroup other)
        {
            return (other != null
                && KeyAssignment.Equals(other.KeyAssignment)
                && TurboMode.Equals(other.TurboMode));
        }

        public override string ToString()
        {
            // Concatenating a nested object calls its ToString, which spans several lines of its
            // own.
            return ("Key Assignment: " + KeyAssignment + Environment.NewLine
                + "Turbo Mode: " + TurboMode);
        }
    }
}
