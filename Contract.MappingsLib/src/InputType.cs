/*
 * Lists the input kinds, numbered 0 to 4 after Invalid; the DKMInput and DPADInput members share
 * their names with enums in this namespace.
 */
using System.Runtime.Serialization;

namespace Contract.MappingsLib
{
    [DataContract]
    public enum InputType
    {
        [EnumMember]
        Invalid = -1,
        [EnumMember]
        DKMInput = 0,
        [EnumMember]
        MouseInput,
        [EnumMember]
        KeyInput,
        [EnumMember]
        ControllerInput,
        [EnumMember]
        DPADInput,
    }
}
