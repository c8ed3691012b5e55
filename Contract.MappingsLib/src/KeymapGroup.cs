/*
 * Holds a keymap action: an assignment type, a target keymap Id used when the type is
 * KeymapSwitch, and a clutch flag. The type decides what counts as set. A switch needs a non-empty
 * Id, while Next, Previous, CycleUp and CycleDown need nothing else. Every other type, Invalid
 * included, has no value. Serialization follows the same split by writing Id only for a switch,
 * and equality and hashing cover all three fields regardless of type.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace Contract.MappingsLib {
    [Serializable()]
    [DataContract]
    public class KeymapGroup : ICloneable, IEquatable<KeymapGroup>
    {

        [DataMember(Order = 1)]
        [DefaultValue(KeymapAssignmentType.KeymapSwitch)]
        public KeymapAssignmentType KeymapAssignmentType { get; set; }

        #region ShouldSerialize

        /// <summary>
        /// The type is written unless it is Invalid.
        /// </summary>
        public bool ShouldSerializeKeymapAssignmentType()
        {
            return (!KeymapAssignmentType.Equals(KeymapAssignmentType.Invalid));
        }

        #endregion

        [DataMember(Order = 2)]
        public Guid Id { get; set; }

        #region ShouldSerialize

        /// <summary>
        /// Id is written only for a KeymapSwitch with a non-empty Id. A leftover Id on, say, a
        /// CycleUp entry stays out of output, though it still takes part in Equals and GetHashCode.
        /// </summary>
        public bool ShouldSerializeId()
        {
            return ((!Id.Equals(Guid.Empty)) && (KeymapAssignmentType.Equals(KeymapAssignmentType.KeymapSwitch)));
        }

        #endregion

        [DataMember(Order = 3)]
        [DefaultValue(false)]
        public bool IsClutch { get; set; }

        public KeymapGroup()
        {
            // A new group is a switch with no target, so it reports no value until Id is set.
            KeymapAssignmentType = KeymapAssignmentType.KeymapSwitch;
            Id = Guid.Empty;
            IsClutch = false;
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
        public KeymapGroup Clone()
        {
            return (this.Copy());
        }

        #endregion

        public bool HasValue()
        {
            switch (KeymapAssignmentType)
            {
                // Covers Invalid and any type not listed below.
                default:
                    return (false);

                case KeymapAssignmentType.KeymapSwitch:
                    return (!Id.Equals(Guid.Empty));

                // These four stepping actions carry no target, so the type alone makes them set.
                case KeymapAssignmentType.Next:
                case KeymapAssignmentType.Previous:
                case KeymapAssignmentType.CycleUp:
                case KeymapAssignmentType.CycleDown:
                    return (true);
            }
        }

        /**
         * @param other KeymapGroup to copy
         */
        public KeymapGroup(KeymapGroup other)
        {
            // All three fields are value types, so the copy is independent of other.
            KeymapAssignmentType = other.KeymapAssignmentType;
            Id = other.Id;
            IsClutch = other.IsClutch;
        }

        public override int GetHashCode()
        {

            unchecked
            {
                int hash = 19;
                hash = hash * 87 + KeymapAssignmentType.GetHashCode();
                hash = hash * 87 + Id.GetHashCode();
                hash = hash * 87 + IsClutch.GetHashCode();

                return (hash);
            }
        }

        public override bool Equals(object obj)
        {
            var other = obj as KeymapGroup;
            if (other == null)
            {
                return (false);
            }

            return (Equals(other));
        }

        /// <summary>
        /// Compares type, Id and IsClutch in that order. A null other gives false.
        /// </summary>
        public bool Equals(KeymapGroup other)
        {
            if (other != null)
            {
                if (KeymapAssignmentType.Equals(other.KeymapAssignmentType))
                {
                    if (Id.Equals(other.Id))
                    {
                        return (IsClutch.Equals(other.IsClutch));
                    }
                }
            }

            return (false);
        }

        public override string ToString()
        {

            return ("KeymapAssignmentType: "
                + KeymapAssignmentType + Environment.NewLine
                + "Id: "
                + Id + Environment.NewLine
                + "IsClutch: "
                + IsClutch);
        }
    }
}
