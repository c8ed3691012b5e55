/*
 * Enumerates the inputs a mapping can name as a data contract enum. DataContractSerializer writes
 * these by member name, and Invalid at -1 sits outside the numbered range.
 */
using System.Runtime.Serialization;

namespace Contract.MappingsLib
{
    [DataContract]
    public enum DKMInput
    {
        /// <summary>
        /// Invalid is set to -1 so that the implicit numbering of every later member starts at 0.
        /// </summary>
        [EnumMember]
        Invalid = -1,
        /// <summary>
        /// Values follow declaration order: DKM_SB_01 is 0, DKM_SB_10 is 9, DKM_M_01 is 10,
        /// DKM_T_01 is 16, DKM_KBM_01 is 23, DKM_KBT_01 is 28 and DKM_FN is 35. Inserting or
        /// reordering a member therefore shifts every later number that code stores as an integer.
        /// </summary>
        [EnumMember]
        DKM_SB_01,
        [EnumMember]
        DKM_SB_02,
        [EnumMember]
        DKM_SB_03,
        [EnumMember]
        DKM_SB_04,
        [EnumMember]
        DKM_SB_05,
        [EnumMember]
        DKM_SB_06,
        [EnumMember]
        DKM_SB_07,
        [EnumMember]
        DKM_SB_08,
        [EnumMember]
        DKM_SB_09,
        [EnumMember]
        DKM_SB_10,
        [EnumMember]
        DKM_M_01,
        [EnumMember]
        DKM_M_02,
        [EnumMember]
        DKM_M_03,
        [EnumMember]
        DKM_M_04,
        [EnumMember]
        DKM_M_05,
        [EnumMember]
        DKM_M_06,
        [EnumMember]
        DKM_T_01,
        [EnumMember]
        DKM_T_02,
        [EnumMember]
        DKM_T_03,
        [EnumMember]
        DKM_T_04,
        [EnumMember]
        DKM_T_05,
        [EnumMember]
        DKM_T_06,
        [EnumMember]
        DKM_T_07,
        [EnumMember]
        DKM_KBM_01,
        [EnumMember]
        DKM_KBM_02,
        [EnumMember]
        DKM_KBM_03,
        [EnumMember]
        DKM_KBM_04,
        [EnumMember]
        DKM_KBM_05,
        [EnumMember]
        DKM_KBT_01,
        [EnumMember]
        DKM_KBT_02,
        [EnumMember]
        DKM_KBT_03,
        [EnumMember]
        DKM_KBT_04,
        [EnumMember]
        DKM_KBT_05,
        [EnumMember]
        DKM_KBT_06,
        [EnumMember]
        DKM_KBT_07,
        [EnumMember]
        DKM_FN,
        [EnumMember]
        DKM_RZR,
        [EnumMember]
        DKM_GAME,
        [EnumMember]
        DKM_MACRO,
        [EnumMember]
        DKM_DISP_INT_EXT,
        [EnumMember]
        DKM_DISP_BRIGHT_UP,
        [EnumMember]
        DKM_DISP_BRIGHT_DOWN,
        [EnumMember]
        DKM_BACKLIGHT_BRIGHT_UP,
        [EnumMember]
        DKM_BACKLIGHT_BRIGHT_DOWN,
        [EnumMember]
        DKM_FN_LEFT,
        [EnumMember]
        DKM_FN_RIGHT,
        [EnumMember]
        DKM_KBMK_01,
        [EnumMember]
        DKM_KBMK_02,
        [EnumMember]
        DKM_KBMK_03,
        [EnumMember]
        DKM_KBMK_04,
        // The extra trigger/side buttons a controller-style mouse names M3..M7 (the UI labels
        // them, 210 KeyboardKeysClient.GetAssignmentText).
        [EnumMember]
        IN_LEFT_TRIGGER_BOTTOM_M3,
        [EnumMember]
        IN_LEFT_TRIGGER_TOP_M4,
        [EnumMember]
        IN_LEFT_BEHIND_MOUSE_M5,
        [EnumMember]
        IN_RIGHT_TRIGGER_TOP_M6,
        /// <summary>
        /// IN_RIGHT_TRIGGER_BOTTOM_M7 is 54, the highest value; the five IN_ members run from 50 to
        /// 54, after DKM_KBMK_04 at 49.
        /// </summary>
        [EnumMember]
        IN_RIGHT_TRIGGER_BOTTOM_M7,
    }
}
