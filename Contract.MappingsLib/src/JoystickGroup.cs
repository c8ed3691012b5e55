/*
 * Models a joystick mapping as a mode plus either a button assignment or an axis assignment;
 * JoystickAxisAssignment is the nested value that pairs an axis with a movement. The mode chooses
 * which assignment matters: the ShouldSerialize methods report the button only in BUTTON mode and
 * the axis only in DIRECTION mode, each also requiring a non-Invalid value. JoystickGroup.HasValue
 * is true when either check passes. Equality and hashing compare every field regardless of mode,
 * and the copy constructor gives the copy its own nested axis assignment.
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
    public class JoystickAxisAssignment : ICloneable, IEquatable<JoystickAxisAssignment>
    {
        [DataMember(Order = 1)]
        [DefaultValue(JoysticAxis.Invalid)]
        public JoysticAxis JoysticAxis { get; set; }

        [DataMember(Order = 2)]
        [DefaultValue(JoysticMovement.Invalid)]
        public JoysticMovement JoysticMovement { get; set; }


        public JoystickAxisAssignment()
        {
            JoysticAxis = JoysticAxis.Invalid;
            JoysticMovement = JoysticMovement.Invalid;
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
        public JoystickAxisAssignment Clone()
        {
            return (this.Copy());
        }

        #endregion

        /// <summary>
        /// Both halves must be set. An axis with an Invalid movement, or a movement with an Invalid
        /// axis, counts as empty, and JoystickGroup then treats the axis assignment as absent.
        /// </summary>
        public bool HasValue()
        {
            return ((! JoysticAxis.Equals(JoysticAxis.Invalid))
                && (! JoysticMovement.Equals(JoysticMovement.Invalid)));
        }

        /**
         * @param other JoystickGroup.JoystickAxisAssignment to copy
         */
        public JoystickAxisAssignment(JoystickAxisAssignment other)
        {
            JoysticAxis = other.JoysticAxis;
            JoysticMovement = other.JoysticMovement;
        }

        /// <summary>
        /// Combines the same two enums that Equals compares, using the 19/87 scheme, so equal
        /// assignments hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked {
                int hash = 19;
                hash = hash * 87 + JoysticAxis.GetHashCode();
                hash = hash * 87 + JoysticMovement.GetHashCode();

                return (hash);
            }
        }

        public override bool Equals(Object obj)
        {
            var other = obj as JoystickAxisAssignment;
            if (other == null) {
                return (false);
            }

            return (Equals(other));
        }

        /// <summary>
        /// The axis is compared first and the movement only if the axes match. A null other gives
        /// false.
        /// </summary>
        public bool Equals(JoystickAxisAssignment other)
        {
            if (other != null)
            {
                if (JoysticAxis.Equals(other.JoysticAxis)) {
                    return (JoysticMovement.Equals(other.JoysticMovement));
                }
            }

            return (false);
        }

        public override String ToString()
        {
            return ("JoysticAxis : " + JoysticAxis + Environment.NewLine
                + "JoysticMovement : " + JoysticMovement);
        }
    }

    [Serializable()]
    [DataContract]
    public class JoystickGroup : ICloneable, IEquatable<JoystickGroup>
    {

        [DataMember(Order = 1)]
        [DefaultValue(JoystickMode.Invalid)]
        public JoystickMode JoystickMode { get; set; }

        [DataMember(Order = 2)]
        [DefaultValue(JoystickButtonAssignment.Invalid)]
        public JoystickButtonAssignment JoystickButtonAssignment { get; set; }

        #region ShouldSerialize

        /// <summary>
        /// The button value is written only while the mode is BUTTON and the value is not Invalid.
        /// In any other mode it is left out even if set, and a reader then gets the constructor's
        /// Invalid back.
        /// </summary>
        public bool ShouldSerializeJoystickButtonAssignment()
        {
            return (JoystickMode.Equals(JoystickMode.BUTTON)
                && (! JoystickButtonAssignment.Equals(JoystickButtonAssignment.Invalid)));
        }

        #endregion

        [DataMember(Order = 3)]
        public JoystickAxisAssignment JoystickAxisAssignment { get; set; }

        #region ShouldSerialize

        /// <summary>
        /// When the nested assignment is null, the null-conditional call yields null, and null ==
        /// true is false. So a missing assignment counts as nothing to write, just like one with an
        /// Invalid axis or movement.
        /// </summary>
        public bool ShouldSerializeJoystickAxisAssignment()
        {
            return (JoystickMode.Equals(JoystickMode.DIRECTION)
                && JoystickAxisAssignment?.HasValue() == true);
        }

        #endregion


        /// <summary>
        /// The nested axis assignment starts as an empty object rather than null, so Equals,
        /// GetHashCode and ToString can call into it directly.
        /// </summary>
        public JoystickGroup()
        {
            JoystickMode = JoystickMode.Invalid;
            JoystickButtonAssignment = JoystickButtonAssignment.Invalid;
            JoystickAxisAssignment = new JoystickAxisAssignment();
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
        public JoystickGroup Clone()
        {
            return (this.Copy());
        }

        #endregion

        /// <summary>
        /// Reuses the two serialization checks, so a group has a value exactly when it would write
        /// one of its assignments. An Invalid mode always yields false.
        /// </summary>
        public bool HasValue()
        {
            return (ShouldSerializeJoystickButtonAssignment())
                || (ShouldSerializeJoystickAxisAssignment());
        }

        /**
         * @param other JoystickGroup to copy
         */
        public JoystickGroup(JoystickGroup other)
        {
            JoystickMode = other.JoystickMode;
            JoystickButtonAssignment = other.JoystickButtonAssignment;
            // Builds a fresh nested assignment, so later edits to the copy's axis or movement do
            // not reach other. A null nested assignment stays null.
            JoystickAxisAssignment = (other.JoystickAxisAssignment == null)
                ? null : new JoystickAxisAssignment(other.JoystickAxisAssignment);
        }

        public override int GetHashCode()
        {
            unchecked {
                int hash = 19;
                hash = hash * 87 + JoystickMode.GetHashCode();
                hash = hash * 87 + JoystickButtonAssignment.GetHashCode();
                // The nested assignment contributes its own value-based hash, which matches Equals
                // comparing it by value.
                hash = hash * 87 + JoystickAxisAssignment.GetHashCode();
                return (hash);
            }
        }

        public override bool Equals(Object obj)
        {
            var other = obj as JoystickGroup;
            if (other == null) {
                return (false);
            }

            return (Equals(other));
        }

        /// <summary>
        /// Compares mode, then button, then axis, the last through JoystickAxisAssignment.Equals.
        /// Because this ignores the mode, a button value left over from BUTTON mode still makes two
        /// DIRECTION-mode groups unequal.
        /// </summary>
        public bool Equals(JoystickGroup other)
        {
            if (other != null)
            {
                if (JoystickMode.Equals(other.JoystickMode))
                {
                    if (JoystickButtonAssignment.Equals(other.JoystickButtonAssignment))
                    {
                        return (JoystickAxisAssignment.Equals(other.JoystickAxisAssignment));
                    }
                }
            }

            return (false);
        }

        public override String ToString()
        {

            return ("JoystickMode: " + JoystickMode + Environment.NewLine
                + "JoystickButtonAssignment: " + JoystickButtonAssignment.ToString() + Environment.NewLine
                + "JoystickAxisAssignment: " + JoystickAxisAssignment.ToString());
        }
    }
}
