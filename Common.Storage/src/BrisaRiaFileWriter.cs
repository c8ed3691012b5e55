/*
 * Persists objects as XML settings through an IAccounts store. Write serializes the object with
 * XmlSerializer into a byte array and passes it to SetSettings. Read fetches bytes with
 * GetSettings and deserializes them back into T. Delete, DeleteFolder, ReadFiles and GetFilePaths
 * forward to the matching store calls. Every file name gets ".xml" appended here, so callers pass
 * bare names, and store calls returning an int count as success only on 0. Exceptions are caught,
 * logged with the method name and turned into a false result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using Common.Internal;
using Common.BrisaRia.Accounts;
using Contract.Central;
using System.Xml.Serialization;

namespace Common.Storage
{
	public class BrisaRiaFileWriter : IServerWriter
	{
		public BrisaRiaFileWriter(ITextLogger logger, IAccounts account, Utility util)
		{
			_logger = logger;
			_account = account;
			_util = util;
		}

		public bool Delete(string path, string filename)
		{
			var retVal = false;
			try
			{
				if (string.IsNullOrEmpty(path) || string.IsNullOrEmpty(filename))
					return false;

				return _account.DeleteSettings(path, filename + _EXTENSION) == 0;
			}
			catch (Exception e)
			{
				_logger.Error($"{MethodBase.GetCurrentMethod().Name}: {e.Message}");
				retVal = false;
			}
			return retVal;
		}

		public bool Read<T>(string path, string filename, ref T contents)
		{

			var retVal = false;
			try
			{
				// contents must be non-null on entry even though it is replaced. It is assigned
				// only after a successful deserialize, so on any earlier failure the caller's
				// value is untouched.
				if (string.IsNullOrEmpty(path) || string.IsNullOrEmpty(filename) || contents == null)
					return false;

				// A one-element buffer is passed by ref to GetSettings. If _account is null,
				// retVal stays false and the method returns before deserializing, and a
				// zero-length result is treated as no data.
				var buffer = new Byte[1];
				if (_account != null)
					retVal = _account.GetSettings(path, filename + _EXTENSION, ref buffer);

				if (!retVal || buffer.Length == 0)
					return false;

				var serializer = new XmlSerializer(typeof (T));
				// Elements and attributes with no matching member in T are logged through the
				// handlers below, but they do not stop deserialization.
				serializer.UnknownNode += serializer_UnknownNode;
				serializer.UnknownAttribute += serializer_UnknownAttribute;
				// DTD processing is prohibited and no resolver is set. A document containing a DTD
				// makes the reader throw, which lands in the catch and returns false.
				using (var stream = new MemoryStream(buffer))
				using (var reader = XmlReader.Create(stream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
				{
					// If Deserialize throws, the caller's object is left as it was.
					contents = (T) serializer.Deserialize(reader);
				}
				retVal = contents != null;
			}
			catch (Exception e)
			{
				_logger.Error($"{MethodBase.GetCurrentMethod().Name}: {e.Message}");
				retVal = false;
			}
			return retVal;
		}

		public bool ReadFiles(string path, ref List<string> files)
		{
			// Only names matching "*.xml" are listed, and the list is passed on without being
			// cleared first, unlike in GetFilePaths.
			var search = "*" + _EXTENSION;
			var retVal = false;
			try
			{
				if (string.IsNullOrEmpty(path) || files == null)
					return false;

				if (_account != null)
					retVal = _account.GetSettingList(path, search, ref files);
			}
			catch (Exception e)
			{
				_logger.Error($"{MethodBase.GetCurrentMethod().Name}: {e.Message}");
				retVal = false;
			}

			return retVal;
		}

		public bool GetFilePaths(string path, string pattern, ref List<string> paths)
		{
			var retVal = false;
			try
			{
				if (string.IsNullOrEmpty(path) || paths == null)
					return false;

				// Clearing first means the list holds only this call's results, and stays empty
				// when the store call fails or _account is null.
				paths.Clear();

				if (_account != null)
					retVal = _account.GetSettingList(path, pattern, ref paths);
			}
			catch (Exception e)
			{
				_logger.Error($"{MethodBase.GetCurrentMethod().Name}: {e.Message}");
				retVal = false;
			}

			return retVal;
		}

		/// <summary>
		/// Logs the name of each attribute that has no matching member in T. The log prefix is this
		/// handler's own method name.
		/// </summary>
		void serializer_UnknownAttribute(object sender, XmlAttributeEventArgs e)
		{
			if (_logger != null)
				_logger.Error($"{MethodBase.GetCurrentMethod().Name}: {e.Attr.Name}");
		}

		void serializer_UnknownNode(object sender, XmlNodeEventArgs e)
		{
			if (_logger != null)
				_logger.Error($"{MethodBase.GetCurrentMethod().Name}: {e.Name}");
		}

		public bool Write<T>(string path, string filename, T contents)
		{
			var retVal = false;
			try
			{
				// IsValidPath rejects paths containing the all-zero or all-F GUID. The saveType
				// overload below does not apply this check.
				if (string.IsNullOrEmpty(path) || string.IsNullOrEmpty(filename) || _util.IsValidPath(path) == false ||
					contents == null)
					return false;

				Byte[] data;
				var serializer = new XmlSerializer(typeof (T));
				using (var stream = new MemoryStream())
				{
					serializer.Serialize(stream, contents);
					// ToArray copies the serialized bytes out before the stream is disposed.
					data = stream.ToArray();
				}

				if (data != null)
				{
					if (_account != null)
						retVal = _account.SetSettings(path, filename + _EXTENSION, data) == 0;
				}
			}
			catch (Exception e)
			{
				_logger.Error($"{MethodBase.GetCurrentMethod().Name}: {e.Message}");
				retVal = false;
			}
			return retVal;
		}

		public bool Write<T>(string path, string filename, T contents, SettingSaveTypeEnum saveType)
		{
			var retVal = false;
			try
			{
				if (string.IsNullOrEmpty(path) || string.IsNullOrEmpty(filename) || contents == null)
					return false;

				Byte[] data;
				var serializer = new XmlSerializer(typeof (T));
				using (var stream = new MemoryStream())
				{
					serializer.Serialize(stream, contents);
					data = stream.ToArray();
				}

				if (data != null)
				{
					if (_account != null)
						retVal = _account.SetSettings(path, filename + _EXTENSION, data, saveType) == 0;
				}
			}
			catch (Exception e)
			{
				_logger.Error($"{MethodBase.GetCurrentMethod().Name}: {e.Message}");
				retVal = false;
			}
			return retVal;
		}

		public bool DeleteFolder(string path)
		{
			var retVal = false;
			try
			{
				if (string.IsNullOrEmpty(path) || string.IsNullOrEmpty(path))
					return false;

				return _account.DeleteFolder(path) == 0;
			}
			catch (Exception e)
			{
				_logger.Error($"{MethodBase.GetCurrentMethod().Name}: {e.Message}");
				retVal = false;
			}

			return retVal;
		}

		private readonly ITextLogger _logger;
		private readonly IAccounts _account;
		private readonly Utility _util;
		/// <summary>
		/// Appended to every file name passed to the store, and forms the "*.xml" pattern used in
		/// ReadFiles.
		/// </summary>
		private static readonly string _EXTENSION = ".xml";
	}
}
