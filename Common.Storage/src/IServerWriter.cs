/*
 * Defines how typed objects are stored, read, listed and deleted under a path and file name. Every
 * method reports success as a bool, and Read and the listing methods return their data through ref
 * parameters.
 */
using System.Collections.Generic;
using Contract.Central;

namespace Common.Storage
{
	public interface IServerWriter
	{
		bool Write<T>(string path, string filename, T contents);

		bool Write<T>(string path, string filename, T contents, SettingSaveTypeEnum saveType); 

		bool Read<T>(string path, string filename, ref T contents);

		bool Delete(string path, string filename);

		bool DeleteFolder(string path);

		bool ReadFiles(string path, ref List<string> files);

		bool GetFilePaths(string path, string pattern, ref List<string> paths);
	}
}
