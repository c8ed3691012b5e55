/*
 * Defines the status codes returned by game scanner operations. The codes mix outright failures
 * with neutral outcomes such as found, not found, added, in progress and idle, so a value other
 * than GS_SUCCESS is not always an error. The enum is a data contract so each member can be
 * serialized by name.
 */
using System.Runtime.Serialization;

namespace Contract.GameManager
{
	[DataContract]
	public enum GameScannerErrorCodeEnum
	{
		/// <summary>
		/// Zero is both success and the enum's default, so an unset code reads as GS_SUCCESS.
		/// </summary>
		[EnumMember]
		GS_SUCCESS = 0,
		[EnumMember]
		GS_NOT_CONFIGURED = 1,
		[EnumMember]
		GS_MASTER_LIST_NOT_FOUND = 2,
		[EnumMember]
		GS_MASTER_LIST_EXT_NOT_FOUND = 3,
		[EnumMember]
		GS_MASTER_LIST_EMPTY = 4,
		[EnumMember]
		GS_MASTER_LIST_EXT_EMPTY = 5,
		[EnumMember]
		GS_LOCAL_LIST_NOT_FOUND = 6,
		[EnumMember]
		GS_LOCAL_LIST_EMPTY = 7,
		[EnumMember]
		GS_LOCAL_LIST_ITEM_FOUND = 8,
		[EnumMember]
		GS_LOCAL_LIST_ITEM_NOT_FOUND = 9,
		[EnumMember]
		GS_LOCAL_LIST_ITEM_ADDED = 10,
		[EnumMember]
		GS_USER_LIST_NOT_FOUND = 11,
		[EnumMember]
		GS_USER_LIST_ITEM_FOUND = 12,
		[EnumMember]
		GS_USER_LIST_ITEM_NOT_FOUND = 13,
		[EnumMember]
		GS_FAV_LIST_ITEM_NOT_FOUND = 14,
		[EnumMember]
		GS_FAV_LIST_ITEM_FOUND = 15,
		[EnumMember]
		GS_SCAN_IN_PROGRESS = 16,
		[EnumMember]
		GS_SCAN_IDLE = 17,
		[EnumMember]
		GS_GAME_NOT_FOUND = 18,
		[EnumMember]
		GS_UPDATE_ENABLED = 19,
		[EnumMember]
		GS_UPDATE_DISABLED = 20,
		[EnumMember]
		GS_ATT_LIST_NOT_ENOUGH_INFO = 21,
		[EnumMember]
		GS_BAD_INFO = 22,
		[EnumMember]
		GS_FAILED = 23,
		[EnumMember]
		GS_UNKNOWN = 24,
		[EnumMember]
		GSC_IPC_SERVICE_NOT_AVAILABLE = 25,
		/// <summary>
		/// Implicitly 26, and the next two members become 27 and 28, so GSC_REQUEST_TIMEOUT's
		/// explicit 29 does not collide.
		/// </summary>
		[EnumMember]
		GSC_IPC_IO_ERROR,
		[EnumMember]
		GS_GETGAME_IN_PROGRESS,
		[EnumMember]
		GSC_IPC_SERVICE_NOT_INSTALLED,
		[EnumMember]
		GSC_REQUEST_TIMEOUT = 29,
		/// <summary>
		/// Clearing a game list is not supported (045 GameManager).
		/// </summary>
		[EnumMember]
		CLEAR_LIST_NOT_SUPPORTED = 30
	}
}
