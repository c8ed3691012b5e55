/*
 * Holds one serializable record of an inter-device link: a product ID, a type, two Guids, X and Y
 * values, an independence flag and a device name. The parameterless constructor sets the same
 * values that the DefaultValue attributes declare. A serializer that omits default-valued members
 * therefore reads them back unchanged. HasValue treats a zero PID as empty. Equals and GetHashCode
 * use PID, type, Guid, X, Y and Independent only, so records that differ just in ProfileGuid or
 * DeviceName compare equal and hash alike.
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
    public class InterDeviceGroup : ICloneable, IEquatable<InterDeviceGroup>
    {
        [DataMember(Order = 1)]
        [DefaultValue(0)]
        public uint PID { get; set; }

        [DataMember(Order = 2)]
        [DefaultValue(InterDeviceType.Invalid)]
        public InterDeviceType InterDeviceType { get; set; }

        [DataMember(Order = 3)]
        public Guid Guid { get; set; }

        #region ShouldSerialize

        /// <summary>
        /// Serializers that follow the ShouldSerialize naming pattern, such as XmlSerializer, leave
        /// Guid out while it is Guid.Empty. On reading, the constructor's Guid.Empty is what the
        /// property then holds.
        /// </summary>
        public bool ShouldSerializeGuid()
        {
            return (!Guid.Equals(Guid.Empty));
        }

        #endregion

        [DataMember(Order = 4)]
        public Guid ProfileGuid { get; set; }

        #region ShouldSerialize

        /// <summary>
        /// The constructor never assigns ProfileGuid, but as a struct it starts as Guid.Empty, so
        /// an omitted element still reads back as empty.
        /// </summary>
        public bool ShouldSerializeProfileGuid()
        {
            return (!ProfileGuid.Equals(Guid.Empty));
        }

        #endregion

        [DataMember(Order = 5)]
        [DefaultValue(0)]
        public uint X { get; set; }

        [DataMember(Order = 6)]
        [DefaultValue(0)]
        public uint Y { get; set; }

        [DataMember(Order = 7)]
        [DefaultValue(false)]
        public bool Independent { get; set; }

        [DataMember(Order = 8)]
        public string DeviceName { get; set; }



        /// <summary>
        /// ProfileGuid and DeviceName keep their type defaults here: Guid.Empty and null.
        /// </summary>
        public InterDeviceGroup()
        {
            PID = 0;
            InterDeviceType = InterDeviceType.Invalid;
            Guid = Guid.Empty;
            X = 0;
            Y = 0;
            Independent = false;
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
        public InterDeviceGroup Clone()
        {
            return (this.Copy());
        }

        #endregion

        /// <summary>
        /// Only PID is consulted, so a record with PID 0 reports no value even if its type, Guid or
        /// coordinates are set.
        /// </summary>
        public bool HasValue() {
            return (!PID.Equals(0u));
        }

        /**
         * @param other InterDeviceGroup to copy
         */
        public InterDeviceGroup(InterDeviceGroup other)
        {
            // All eight properties are copied, including the two that equality ignores. Each is a
            // value type or an immutable string, so the copy shares nothing mutable with other.
            // other must not be null.
            PID = other.PID;
            InterDeviceType = other.InterDeviceType;
            Guid = other.Guid;
            ProfileGuid = other.ProfileGuid;
            X = other.X;
            Y = other.Y;
            Independent = other.Independent;
            DeviceName = other.DeviceName;
        }

        /// <summary>
        /// Starts at 19 and folds in each field as hash * 87 + field hash, with unchecked letting
        /// the products wrap instead of throwing. It uses exactly the six fields Equals compares,
        /// which keeps equal records hashing alike.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked {
                int hash = 19;
                hash = hash * 87 + PID.GetHashCode();
                hash = hash * 87 + InterDeviceType.GetHashCode();
                hash = hash * 87 + Guid.GetHashCode();
                hash = hash * 87 + X.GetHashCode();
                hash = hash * 87 + Y.GetHashCode();
                hash = hash * 87 + Independent.GetHashCode();

                return (hash);
            }
        }

        public override bool Equals(Object obj)
        {
            var other = obj as InterDeviceGroup;
            if (other == null) {
                return (false);
            }

            return Equals(other);
        }

        /// <summary>
        /// Stops at the first differing field, in the order PID, type, Guid, X, Y, Independent. A
        /// null other gives false.
        /// </summary>
        public bool Equals(InterDeviceGroup other)
        {
            if (other != null)
            {
                if (PID.Equals(other.PID))
                {
                    if (InterDeviceType.Equals(other.InterDeviceType))
                    {
                        if (Guid.Equals(other.Guid))
                        {
                            if (X.Equals(other.X))
                            {
                                if (Y.Equals(other.Y))
                                {
                                    return (Independent.Equals(other.Independent));
                                }
                            }
                        }
                    }
                }
            }

            return (false);
        }

        public override String ToString()
        {

            return ("Product ID: " + PID + Environment.NewLine
                + "InterDevice Type: " + InterDeviceType + Environment.NewLine
                + "Guid: " + Guid + Environment.NewLine
                + "X: " + X + Environment.NewLine
                + "Y: " + Y + Environment.NewLine
                + "Indenpendent: " + Independent);
        }
    }
}
