/*
 * Numbered identifiers for known surface types. Invalid (-1) is the unset value that Surface
 * starts with, and Custom (0) is a separate member.
 */
using System.Runtime.Serialization;

namespace Contract.SensorCalibrationLib
{
    /// <summary>
    /// Surface IDs
    /// </summary>
    [DataContract]
    public enum SurfaceID
    {
        /// <summary>
        /// DataContractSerializer writes enum members by their names, so renaming a member breaks
        /// stored data. Code that casts to or from int depends on these explicit numbers.
        /// </summary>
        [EnumMember]Invalid = -1,
        [EnumMember]Custom = 0,
        [EnumMember]Goliathus_Extended = 1,
        [EnumMember]Goliathus_Speed = 2,
        [EnumMember]Goliathus_Control = 3,
        [EnumMember]Ironclad = 4,
        [EnumMember]Megasoma = 5,
        [EnumMember]Scarab = 6,
        [EnumMember]Sphex = 7,
        [EnumMember]Vespula_Speed = 8,
        [EnumMember]Vespula_Control = 9,
        [EnumMember]Tron = 10,
        [EnumMember]SWTOR = 11,
        [EnumMember]BattleField = 12,
        [EnumMember]MassEffect_Control = 13,
        [EnumMember]MassEffect_Speed = 14,
        [EnumMember]TeamLiquid = 15,
        [EnumMember]Kabuto = 16,
        [EnumMember]Destructor = 17,
        [EnumMember]Destructor2 = 18,
        [EnumMember]Manticor = 19,
        [EnumMember]Invicta_Control = 20,
        [EnumMember]Invicta_Speed = 21,
        [EnumMember]Megasoma2 = 22,
        [EnumMember]Firefly = 23,
        [EnumMember]Firefly_Hard_Edition = 24,
        [EnumMember]Firefly_Cloth_Edition = 25,
        [EnumMember]Overwatch = 26,
        [EnumMember]Gigantus = 27,
        [EnumMember]Goliathus_Mobile = 28,
        [EnumMember]SphexV2 = 29,
        [EnumMember]VespulaV2_Hard = 30,
        [EnumMember]VespulaV2_Cloth = 31,
        [EnumMember]Firefly_HyperFlux_Hard = 32,
        [EnumMember]Firefly_HyperFlux_Cloth = 33,
        [EnumMember]Goliathus_Chroma = 34,
        /// <summary>
        /// Numbers run without gaps from -1 to 35; a new member given a number already in use would
        /// make two names share one value.
        /// </summary>
        [EnumMember]Goliathus_Chroma_Extended = 35,
    }
}
