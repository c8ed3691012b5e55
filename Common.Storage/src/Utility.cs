/*
 * Builds the relative and absolute paths under which device, profile, feature and application
 * settings are stored. It uses format templates whose "{0}" slot takes a device storage ID from
 * IStorageID or a caller key. Default files live under an absolute folder in the common
 * application data directory, and their lookups prefer the edition-specific ID before falling back
 * to the base ID. It also validates GUID strings and paths, deletes and creates directories, and
 * checks for registry keys under HKEY_LOCAL_MACHINE.
 */
using System;
using System.IO;
using Contract.Common;
using Microsoft.Win32;

namespace Common.Storage
{
	public class Utility
	{
		public static readonly string _DEVICES = "Devices";
		/// <summary>
		/// Absolute folder returned as the last fallback by the default-file lookups.
		/// </summary>
		public static readonly string _DEFAULTS = 
            Path.Combine(new string[] { Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                                        "Ixtelin", "Welbevia", "Service", "Bin", _DEVICES, "Defaults" });

		/// <summary>
		/// Template for a defaults file path: "{0}" takes a storage ID and "{1}" a file name, with
		/// no extension.
		/// </summary>
		public static readonly string _DEFAULTSFILE =
            Path.Combine(new string[] { Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                                        "Ixtelin", "Welbevia", "Service", "Bin", _DEVICES, "Defaults", "{0}", "{1}" });

		public static readonly string _MACROS = "Macros";
		public static readonly string _LINKEDGAMES = "LinkedGames";
		public static readonly string _LINKEDLIGHTPACKGAMES = "LinkedLightPackGames";
		public static readonly string _APPSETTINGS = "AppSettings";
		public static readonly string _GLOBALSHORTCUTS = "GlobalShortcuts";
		/// <summary>
		/// These templates are relative and completed with string.Format, so on Windows storage ID
		/// "512" gives Devices\512\Calibrations.
		/// </summary>
		public static readonly string _CALIBRATIONS = Path.Combine(_DEVICES, "{0}", "Calibrations");
		public static readonly string _POWERMANAGEMENT = Path.Combine(_DEVICES, "{0}", "PowerManagement");
		public static readonly string _DEDICATEDMATPOWERINDICATOR = Path.Combine(_DEVICES, "{0}", "DedicatedMatPowerIndicator");
		public static readonly string _PROFILES = Path.Combine(_DEVICES, "{0}", "Profiles");
		public static readonly string _FEATURES = Path.Combine(_DEVICES, "{0}", "Features");
		public static readonly string _ACTIVEPROFILEPATH = Path.Combine(_DEVICES, "{0}");
		public static readonly string _ACTIVEPROFILEFILENAME = "ActiveProfile";
		public static readonly string _LIGHTPACS = "LightingPack";
		public static readonly string _ACTIVELIGHTPACFILENAME = "ActiveLightPac";
		public static readonly string _APPSETTINGFILENAME = "GlobalAppSettings";

		/// <summary>
		/// Matches five hyphen-joined groups of 8, 4, 4, 4 and 12 lowercase letters or digits.
		/// </summary>
		public static readonly string GUIDREGEX = "([a-z0-9]{8}[-][a-z0-9]{4}[-][a-z0-9]{4}[-][a-z0-9]{4}[-][a-z0-9]{12})";

		public Utility(IStorageID storageID)
		{
			_storageID = storageID;
		}

		public string GetFeatureStoragePath<TFeature>(TFeature item, string profileId)
			where TFeature : IFeature
		{
			// The profile ID is appended before formatting, so storage ID "512" and profile "p1"
			// give Devices\512\Features\p1. An empty profile ID returns an empty string.
			return string.IsNullOrEmpty(profileId) ? string.Empty : string.Format(Path.Combine(_FEATURES, profileId), _storageID.StorageID(item.Device));
		}

		public string GetFeatureStoragePath(Device device, string profileId)
		{
			return string.IsNullOrEmpty(profileId) ? string.Empty : string.Format(Path.Combine(_FEATURES, profileId), _storageID.StorageID(device));
		}

		public string GetFeatureStoragePath(string key, string profileId = "")
		{
			// Here the key fills "{0}" directly. With no profile, the result is the device's
			// Features folder itself, for example Devices\512\Features.
			return string.IsNullOrEmpty(profileId) ? string.Format(_FEATURES, key) : string.Format(Path.Combine(_FEATURES, profileId), key);
		}

		public string GetDeviceStoragePath(Device device)
		{
			var path = _storageID.StorageID(device);
            // A null device, or one with no storage ID, falls back to the bare Devices folder.
            return device != null && !path.Equals(string.Empty) ? Path.Combine(_DEVICES, path) : _DEVICES;
		}

		public string GetDefaultFilePath<TFeature>(TFeature item)
			where TFeature : IFeature
		{
			// The edition-specific ID is tried first and accepted only if its ".xml" file exists.
			// The base-ID path is returned without an existence check. _DEFAULTS is returned when
			// neither ID resolves or the feature has no name.
			var path = _storageID.SpecificStorageID(item.Device);
            if (item != null && !path.Equals(string.Empty) && !string.IsNullOrEmpty(item.Feature.Name))
			{
				var result = string.Format(_DEFAULTSFILE, path, item.Feature.Name);
				if (File.Exists(result + ".xml"))
					return result;

				path = _storageID.StorageID(item.Device);
				if (!path.Equals(string.Empty))
					return string.Format(_DEFAULTSFILE, path, item.Feature.Name);
			}
			return _DEFAULTS;
		}

		public string GetStartOTFMLightingEffectsPath (Device device)
		{
			// Same two-step lookup as GetDefaultFilePath, with a fixed file name in place of the
			// feature name.
			var path = _storageID.SpecificStorageID(device);
			var result = string.Format(_DEFAULTSFILE, path, "StartOFTMLightingEffects");
			if (File.Exists (result + ".xml"))
				return result;

			path = _storageID.StorageID (device);
			if (!path.Equals (string.Empty))
				return string.Format(_DEFAULTSFILE, path, "StartOFTMLightingEffects");
			return _DEFAULTS;
		}

		public string GetStopOTFMLightingEffectsPath (Device device)
		{
			// Mirrors the start lookup above for the stop effects file.
			var path = _storageID.SpecificStorageID(device);
			var result = string.Format(_DEFAULTSFILE, path, "StopOTFMLightingEffects");
			if (File.Exists (result + ".xml"))
				return result;

			path = _storageID.StorageID (device);
			if (!path.Equals (string.Empty))
				return string.Format(_DEFAULTSFILE, path, "StopOTFMLightingEffects");
			return _DEFAULTS;
		}

	    public string GetMacroFilePath()
		{
			return _MACROS;
		}

		public string GetLinkedGamesFilePath()
		{
			return _LINKEDGAMES;
		}

		public string GetLinkedLightPackGamesFilePath()
		{
			return _LINKEDLIGHTPACKGAMES;
		}

		public string GetAppSettingsFileName()
		{
			return _APPSETTINGFILENAME;
		}

		public string GetLightingPackPath()
		{
			return _LIGHTPACS;
		}

		public string GetAppSettings()
		{
			return _APPSETTINGS;
		}

		public string GetGlobalShortcuts()
		{
			return _GLOBALSHORTCUTS;
		}

		public string GetCalibrationsFilePath(Device device)
		{
			var path = _storageID.StorageID(device);
			// Device-specific paths return an empty string when the device has no storage ID,
			// rather than a path with an empty segment.
			return !path.Equals(string.Empty) ? string.Format(_CALIBRATIONS, path) : string.Empty;
		}

		public string GetPowerManagementFilePath(Device device)
		{
            var path = _storageID.StorageID(device);
            return !path.Equals(string.Empty) ? string.Format(_POWERMANAGEMENT, path) : string.Empty;
        }

		public string GetDedicatedMatPowerIndicatorFilePath(Device device)
        {
            var path = _storageID.StorageID(device);
            return !path.Equals(string.Empty) ? string.Format(_DEDICATEDMATPOWERINDICATOR, path) : string.Empty;
        }

		public string GetProfileFilePath(Device device)
		{
			var path = _storageID.StorageID(device);
            return !path.Equals(string.Empty) ? string.Format(_PROFILES, path) : string.Empty;
		}

		public string GetProfileFilePath(uint pId)
		{
			// The numeric ID fills the template directly, so 512 gives Devices\512\Profiles, and 0
			// gives an empty string.
			return !pId.Equals(0) ? string.Format(_PROFILES, pId) : string.Empty;
		}

		public string GetProfileFilePath(string key)
		{
			return !key.Equals(0) ? string.Format(_PROFILES, key) : string.Empty;
		}

		public string GetActiveProfileFilePath(Device device)
		{
			var path = _storageID.StorageID(device);
            return !path.Equals(string.Empty) ? string.Format(_ACTIVEPROFILEPATH, path) : string.Empty;
		}

	    public string GetActiveProfileFileName()
	    {
	        return _ACTIVEPROFILEFILENAME;
	    }

	    public string GetActiveLightPacFileName()
		{
			return _ACTIVELIGHTPACFILENAME;
		}

	    public bool IsValid(string guid)
		{
			// Both sides are upper-cased, so the comparisons ignore case. The all-zero GUID and
			// the GUID with every bit set are rejected before parsing.
			var testGuid = guid.ToUpper();
			if (testGuid.Equals(Guid.Empty.ToString().ToUpper()))
				return false;

			if (testGuid.Equals(new Guid(0xffffffff, 0xffff, 0xffff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff).ToString().ToUpper()))
				return false;

			// Any other string is valid only if Guid.TryParse accepts it.
			return Guid.TryParse(testGuid, out _);
		}

		public bool IsValidPath(string path)
		{
			// Rejects a path that contains either of those two GUIDs anywhere in its text. A null
			// path throws here, which Write avoids by checking for null or empty first.
			var testPath = path.ToUpper();
			if (testPath.Contains(Guid.Empty.ToString().ToUpper()))
				return false;

			if (testPath.Contains(new Guid(0xffffffff, 0xffff, 0xffff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff).ToString().ToUpper()))
				return false;

			return true;
		}

		public void DeleteDirectory(string path)
		{
			// Subdirectories are deleted depth-first before the recursive Delete of this folder.
			// Failures from Delete are swallowed, but GetDirectories sits outside the try, so a
			// missing path throws to the caller.
			foreach (var directory in Directory.GetDirectories (path))
			{
				DeleteDirectory (directory);
			}

			try
			{
				Directory.Delete(path, true);
			}
			catch (Exception) {}
		}
        
		public void CreateDirectory(string path)
		{
            if (!Directory.Exists(path))
            {
				Directory.CreateDirectory (path);

                // After creating, the parent of path (Path.GetDirectoryName) is checked, and its
                // absence raises an exception.
                if (!Directory.Exists(Path.GetDirectoryName(path)))
                    throw new Exception(string.Format("Failed to create directory {0}", path));
            }
		}

		public bool IsInstalled(string subkey)
		{
			// Opens the subkey under HKEY_LOCAL_MACHINE read-only and returns true only when it
			// exists. The key handle is disposed right away.
			using (var key = Registry.LocalMachine.OpenSubKey(subkey))
				return key != null;
		}

		private readonly IStorageID _storageID;
	}
}
