/*
 * Maps a Device to the string or numeric identifier that names its storage folders.
 */
using Contract.Common;

namespace Common.Storage
{
	public interface IStorageID
	{
		string SpecificStorageID(Device device);

		string StorageID(Device device);

	    uint StorageID_Uint(Device device);
	}
}
