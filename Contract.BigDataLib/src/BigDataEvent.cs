/*
 * Defines data-contract enums and a generic event that wraps a typed payload with a mode,
 * namespace, action and timestamp. Each enum member serializes as its EnumMember value, not its C#
 * name. Events take their timestamp from the local clock when constructed. Equality and hashing
 * cover all five properties.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Contract.BigDataLib
{
    [DataContract]
    public enum ModeEnum : uint
    {
        [EnumMember(Value = "0")]
        Testing = 0,
        [EnumMember(Value = "1")]
        Live = 1
    }

    [DataContract]
    public enum NamespaceEnum : int
    {
        /// <summary>
        /// Each namespace member goes on the wire as its dotted EnumMember string, so the C# member
        /// name never appears in the serialized form.
        /// </summary>
        [EnumMember(Value = "Ixtelin.Synapse.2")]
        Synapse2 = 0,
        [EnumMember(Value = "Ixtelin.Synapse.3")]
        Welbevia = 1
    }
    
    [DataContract]
    public enum ActionEnum : uint
    {
        [EnumMember(Value = "0")]
        Offline = 0,
        [EnumMember(Value = "1")]
        Launch = 1,
        [EnumMember(Value = "2")]
        AdvChroma = 2,
        [EnumMember(Value = "3")]
        AddMacro = 3,
        [EnumMember(Value = "4")]
        DeleteMacro = 4,
        [EnumMember(Value = "5")]
        ImportMacro = 5,
        [EnumMember(Value = "6")]
        ExportMacro = 6,      
    }

    [Serializable]
    [DataContract]
    public class BigDataEvent<T> : IEquatable<BigDataEvent<T>>, ICloneable
    {
        /// <summary>
        /// The first three members are IsRequired, so deserializing input that lacks any of them
        /// fails; Timestamp and Data may be absent.
        /// </summary>
        [DataMember(Order = 1, IsRequired = true)]
        public ModeEnum Mode { get; set; }
        [DataMember(Order = 2, IsRequired = true)]
        public NamespaceEnum Namespace { get; set; }
        [DataMember(Order = 3, IsRequired = true)]
        public ActionEnum ActionID { get; set; }
        [DataMember(Order = 4)]
        public DateTime Timestamp { get; set; }
        [DataMember(Order = 5)]
        public T Data { get; set; }

        /// <summary>
        /// The parameterless form yields a Testing, Welbevia, Offline event with a default payload,
        /// which is null for reference types.
        /// </summary>
        public BigDataEvent()
        {
            Mode = ModeEnum.Testing;
            Namespace = NamespaceEnum.Welbevia;
            ActionID = ActionEnum.Offline;
            Timestamp = DateTime.Now;
            Data = default(T);
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        /// <summary>
        /// ICloneable.Clone above forwards here, so both clone paths return the result of the Copy
        /// call.
        /// </summary>
        public BigDataEvent<T> Clone()
        {
            return this.Copy();
        }

        public BigDataEvent(ModeEnum _mode, NamespaceEnum _namespace, ActionEnum _actionId, T _data)
        {
            Mode = _mode;
            Namespace = _namespace;
            ActionID = _actionId;
            // DateTime.Now is local time, so the stamp depends on the machine's time zone.
            Timestamp = DateTime.Now;
            Data = _data;
        }

        public override int GetHashCode()
        {
            // Seed 19 and multiplier 87; unchecked lets the running product wrap on overflow
            // instead of throwing. EqualityComparer<T>.Default accepts a null Data, so no null
            // check is needed.
            unchecked
            {
                int hashCode = 19;
                hashCode = hashCode * 87 + this.Mode.GetHashCode();
                hashCode = hashCode * 87 + this.Namespace.GetHashCode();
                hashCode = hashCode * 87 + this.ActionID.GetHashCode();
                hashCode = hashCode * 87 + this.Timestamp.GetHashCode();
                hashCode = hashCode * 87 + EqualityComparer<T>.Default.GetHashCode(this.Data);
                return hashCode;
            }
        }

        public override bool Equals(Object obj)
        {
            if (obj == null)
                return false;

            // The is test rejects other closed types, such as a BigDataEvent<int> compared with a
            // BigDataEvent<string>, before the typed overload runs.
            if (!(obj is BigDataEvent<T>))
                return false;

            return Equals(obj as BigDataEvent<T>);
        }

        public bool Equals(BigDataEvent<T> other)
        {
            if (other == null)
                return false;
            if (!Mode.Equals(other.Mode))
                return false;
            if (!Namespace.Equals(other.Namespace))
                return false;
            if (!ActionID.Equals(other.ActionID))
                return false;
            // Timestamps compare by ticks, so two events built separately from identical arguments
            // are usually unequal.
            if (!Timestamp.Equals(other.Timestamp))
                return false;
            return EqualityComparer<T>.Default.Equals(Data, other.Data);
        }

        public override string ToString()
        {
            string out_str = "Mode: " + this.Mode + Environment.NewLine;
            out_str += "Namespace: " + this.Namespace + Environment.NewLine;
            out_str += "ActionID: " + this.ActionID + Environment.NewLine;
            out_str += "Timestamp: " + this.Timestamp + Environment.NewLine;
            out_str += "Data: " + this.Data;

            return out_str;
        }
    }
}
