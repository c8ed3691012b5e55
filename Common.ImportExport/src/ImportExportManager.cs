/*
 * Packs one device's stored settings into a zip file and loads such settings back, either from
 * that zip or straight from another device's cloud storage. On export, DeviceInfo.xml, the chosen
 * macros, the chosen profiles and each profile's feature files are read as bytes through
 * _accounts. They are saved into a temporary folder tree (Macros, Profiles, Features/<profile id>)
 * and zipped. On import, macros and then profiles are imported first, and the profiles get new
 * ids. The old-to-new maps those steps return are then used to rewrite every feature file under
 * the new profile ids, clamping DPI values to the target device's limits and rebuilding mappings
 * and keymappings on top of the target's defaults. Temporary folders are removed in finally
 * blocks, so every call works in its own folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Serialization;
using Common.Configurator;
using Common.Internal;
using Common.MacroLib;
using Common.ProfileLib;
using Common.BrisaRia.Accounts;
using Common.Storage;
using Common.Storage.Basic;
using Contract.Common;
using Contract.DPILimitsLib;
using Contract.ImportExport;

namespace Common.ImportExport
{
	/// <summary>
	/// Serves export, zip import and cloud import through one set of injected services. No field
	/// changes after construction, so calls share no mutable state.
	/// </summary>
	public class ImportExportManager : IImportExportManager, IS3ExportResolver, IS3ImportResolver
	{
		private readonly ITextLogger _logger;
		/// <summary>
		/// Source of raw settings bytes during export; GetSettings fills a byte array by ref.
		/// </summary>
		private readonly IAccounts _accounts;
		/// <summary>
		/// Used only to read the target device's default mappings and keymappings, which imports
		/// build on.
		/// </summary>
		private readonly ILocalWriter _local;
		/// <summary>
		/// Storage used to list and read cloud files and to write every imported feature.
		/// </summary>
		private readonly IServerWriter _server;
		private readonly IFeatureManager _featureManager;
		private readonly IMacroManager _macroManager;
		/// <summary>
		/// Known device instances, searched by Product_ID (and Edition_ID) to patch DeviceInfo.xml
		/// on export and to find the caller's base product in GetS3CloudDevices.
		/// </summary>
		private readonly IEnumerable<IDeviceInstance> _deviceInstances;
		/// <summary>
		/// Each resolver list below is searched first for an Id equal to the device's Product_ID
		/// and then for Id 0, which acts as the fallback resolver.
		/// </summary>
		private readonly IEnumerable<IDataProfileResolver> _profileResolvers;
		private readonly IEnumerable<IDeviceFeatureResolver<DPILimits>> _dpiLimitsResolvers;
		private readonly IEnumerable<Common.MappingsLib.IDataMappingsResolver> _mappingResolvers;
		private readonly IEnumerable<Common.MappingsLib.IDataKeymappingsResolver> _keymappingResolvers;
		/// <summary>
		/// Path builder and file-system helper behind every storage path, temp directory and guid
		/// check in this class.
		/// </summary>
		private readonly Utility _util;

		/// <summary>
		/// Stores the injected services without checking them; members reached without ?. (_logger,
		/// _featureManager, _util in most places) must be non-null.
		/// </summary>
		public ImportExportManager(ITextLogger logger, IAccounts accounts,
									IServerWriter server, ILocalWriter local,
									IFeatureManager featureManager, IMacroManager macroManager,
									IEnumerable<IDeviceInstance> deviceInstances,
									IEnumerable<IDataProfileResolver> profileResolvers,
									IEnumerable<IDeviceFeatureResolver<DPILimits>> dpiLimitsResolvers,
									IEnumerable<Common.MappingsLib.IDataMappingsResolver> mappingResolvers,
									IEnumerable<Common.MappingsLib.IDataKeymappingsResolver> keymappingResolvers,
									Utility util)
		{
			_logger = logger;
			_accounts = accounts;
			_local = local;
			_server = server;
			_featureManager = featureManager;
			_macroManager = macroManager;
			_deviceInstances = deviceInstances;
			_profileResolvers = profileResolvers;
			_dpiLimitsResolvers = dpiLimitsResolvers;
			_mappingResolvers = mappingResolvers;
			_keymappingResolvers = keymappingResolvers;
			_util = util;
		}

		#region IS3ExportResolver

		/// <summary>
		/// Returns Error for a null item, a null device or an empty target path, and on any
		/// exception. Success is returned only when the zip file exists after it is written. Items
		/// that fail to read are logged and left out, so a Success archive can hold fewer macros,
		/// profiles or features than requested.
		/// </summary>
		public S3ExportStatus S3Export(S3ImportExportItems item)
		{
			if (item == null || item.Device == null || string.IsNullOrEmpty(item.FilePath))
			{
				return S3ExportStatus.Error;
			}

			// Starts empty so the finally block's Directory.Exists check is false when
			// CreateTempDirectories throws before returning a path.
			string tempPath = string.Empty;
			try
			{
				// Creates the temp tree first; this also creates the zip's destination folder when
				// missing, which the access check on the next line then inspects.
				tempPath = CreateTempDirectories(item);
				// The argument is the zip file path; hasWriteAccessToFolder checks its parent
				// directory.
				if (!hasWriteAccessToFolder(item.FilePath))
				{
					throw new Exception($"Cannot write to directory {item.FilePath}");
				}

				// get device info
				var path = _util.GetDeviceStoragePath(item.Device);
				var filename = "DeviceInfo.xml";
				// One-byte placeholder that GetSettings replaces by ref; the same variable is
				// reused for every later read.
				byte[] content = new byte[1];
				// A false return or an empty result throws, which the catch below turns into
				// Error, so no archive is made without device info.
				if (_accounts?.GetSettings(path, filename, ref content) == false || content.Length == 0)
				{
					throw new Exception("Failed to read DeviceInfo.xml file from ixtelin central.");
				}

				var xmlDoc = GetXmlDoc(content);
				if (xmlDoc != null)
				{
					// Only for devices reporting the feature with this fixed id: the stored name
					// is replaced by the caller's device name, and when the stored Product_ID
					// differs, Product_ID and Type are taken from the first known instance with
					// the caller's Product_ID. Example: stored 100, caller 200, instance 200 known
					// → the XML gets 200 and that instance's Type.
					if (_featureManager.HasFeature(item.Device, Guid.Parse("C5811328-1532-4F10-8223-B67B43800B73")))
					{
						xmlDoc.SelectSingleNode("//Device/Name").InnerText = item.Device.Name;
						// Convert.ToUInt32 throws on missing or non-numeric text, and that
						// exception lands in the catch below.
						if (Convert.ToUInt32(xmlDoc.SelectSingleNode("//Device/Product_ID").InnerText) != item.Device.Product_ID)
						{
							var availableDevice = _deviceInstances.FirstOrDefault(x => x.Product_ID.Equals(item.Device.Product_ID));
							if (availableDevice != null)
							{
								// update the Device PID and Type
								xmlDoc.SelectSingleNode("//Device/Product_ID").InnerText = availableDevice.Product_ID.ToString();
								xmlDoc.SelectSingleNode("//Device/Type").InnerText = availableDevice.Type.ToString();
							}
						}
					}

					// Edition_ID 0 skips this step. Otherwise the instance matching both
					// Product_ID and Edition_ID supplies Name and Edition_ID, each written on the
					// root element, and each created and appended there when absent.
					if (!item.Device.Edition_ID.Equals(0u))
					{
						// check if match product id and edition id
						var editionDevice = _deviceInstances.FirstOrDefault(x => x.Product_ID.Equals(item.Device.Product_ID) && x.Edition_ID.Equals(item.Device.Edition_ID));
						if (editionDevice != null)
						{
							XmlNode root = xmlDoc.DocumentElement;
							if (root.SelectSingleNode("Name") != null)
							{
								root.SelectSingleNode("Name").InnerText = editionDevice.Name;
							}
							else
							{
								var nameElement = xmlDoc.CreateElement("Name");
								nameElement.InnerText = editionDevice.Name;
								root.AppendChild(nameElement);
							}

							if (root.SelectSingleNode("Edition_ID") != null)
							{
								root.SelectSingleNode("Edition_ID").InnerText = editionDevice.Edition_ID.ToString();
							}
							else
							{
								var editionElement = xmlDoc.CreateElement("Edition_ID");
								editionElement.InnerText = editionDevice.Edition_ID.ToString();
								root.AppendChild(editionElement);
							}
						}
					}
				}

				// Saved at the temp root under the fixed name that LoadDeviceInfo reads on import.
				xmlDoc.Save(Path.Combine(tempPath, filename));

				// get macros
				path = _util.GetMacroFilePath();
				// Distinct stops a repeated id from being read twice; a macro that cannot be read
				// is logged and skipped without failing the export.
				foreach (var item2 in item.MacroIds.Distinct())
				{
					filename = item2.ToString() + ".xml";
					if (_accounts?.GetSettings(path, filename, ref content) == false || content.Length == 0)
					{
						_logger.Error($"S3Export: Failed to read macro {filename}");
						continue;
					}
					// GetXmlDoc throws on malformed XML, so one bad macro ends the whole export
					// with Error.
					xmlDoc = GetXmlDoc(content);
					xmlDoc.Save(Path.Combine(tempPath, "Macros", filename));
				}

				// get profiles
				foreach (var pguid in item.ProfileIds.Distinct())
				{
					// Recomputed on every pass because path is reassigned to the features folder
					// further down the loop.
					path = _util.GetProfileFilePath(item.Device);
					filename = pguid.ToString() + ".xml";
					if (_accounts?.GetSettings(path, filename, ref content) == false || content.Length == 0)
					{
						_logger.Error($"S3Export: Failed to read profile {filename}");
						continue;
					}
					xmlDoc = GetXmlDoc(content);
					xmlDoc.Save(Path.Combine(tempPath, "Profiles", filename));

					// get features
					path = _util.GetFeatureStoragePath(item.Device, pguid.ToString());
					var files = new List<string>();
					if (!_server.ReadFiles(path, ref files))
					{
						_logger.Error($"S3Export: Failed to read features {path}");
						continue;
					}

					foreach (var file in files)
					{
						// check if guid
						if (!_util.IsValid(Path.GetFileNameWithoutExtension(file)))
						{
							_logger.Error("S3Export: Encountered invalid guid.");
							continue;
						}
						// Each listed path is split into folder and file name, the form
						// GetSettings takes.
						if (_accounts?.GetSettings(Path.GetDirectoryName(file), Path.GetFileName(file), ref content) == false || content.Length == 0)
						{
							_logger.Error($"S3Export: Failed to read feature {file}");
							continue;
						}
						xmlDoc = GetXmlDoc(content);
						// The Features/<profile id> folder exists already because
						// CreateTempDirectories made one for every requested profile id.
						xmlDoc.Save(Path.Combine(tempPath, "Features", pguid.ToString(), Path.GetFileName(file)));
					}
				}

				// zip everything
				if (File.Exists(item.FilePath)) { File.Delete(item.FilePath); }
				ZipFile.CreateFromDirectory(tempPath, item.FilePath);
				// Falls through to the final Error when no file appeared.
				if (File.Exists(item.FilePath))
				{
					return S3ExportStatus.Success;
				}
			}
			catch (Exception ex)
			{
				_logger.Error($"S3Export: Exception ${ex.Message}");
				return S3ExportStatus.Error;
			}
			finally
			{
				// Runs on success, on the early Error return from catch and on exceptions, so the
				// temp tree never outlives the call.
				if (Directory.Exists(tempPath)) { _util.DeleteDirectory(tempPath); }
			}
			return S3ExportStatus.Error;
		}

		#endregion

		#region IS3ImportResolver

		/// <summary>
		/// Returns FileNotFound when the zip is missing, Incompatible_Device when the exported type
		/// does not fit, Error on bad input or any exception, and otherwise whatever ImportFeatures
		/// reports.
		/// </summary>
		public S3ImportStatus S3Import(S3ImportExportItems item)
		{
			if (item != null && item.Device != null && !string.IsNullOrEmpty(item.FilePath))
			{
				if (!File.Exists(item.FilePath))
				{
					return S3ImportStatus.FileNotFound;
				}

				// A fresh guid-named folder per call keeps concurrent imports apart.
				var tempPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
				try
				{
					_util.CreateDirectory(tempPath);
					// The archive must follow S3Export's layout: DeviceInfo.xml at the root plus
					// Macros and Profiles folders. Directory.GetFiles throws on a missing folder,
					// which ends as Error.
					ZipFile.ExtractToDirectory(item.FilePath, tempPath);

					// Load Device Info
					var device = LoadDeviceInfo(tempPath);
					if (device == null)
					{
						throw new Exception("Cannot read DeviceInfo.xml file.");
					}

					// Check importing device
					if (!IsCompatibleDeviceType(device.Type, item.Device.Type))
					{
						return S3ImportStatus.Incompatible_Device;
					}

					// Import Macro
					var macroMap = ImportMacros(item.MacroIds.Distinct(), tempPath);

					// Import Profile
					var profileMap = ImportProfiles(item.ProfileIds.Distinct(), tempPath, item.Device);

					// Import features
					return ImportFeatures(tempPath, item.Device, macroMap, profileMap);
				}
				catch (Exception ex)
				{
					_logger.Error($"S3Import: Exception ${ex.Message}");
					return S3ImportStatus.Error;
				}
				finally
				{
					// Removes the extracted files on every exit path.
					if (Directory.Exists(tempPath)) { _util?.DeleteDirectory(tempPath); }
				}
			}
			return S3ImportStatus.Error;
		}

		/// <summary>
		/// Copies selected profiles and their features from item.CloudDevice's storage to
		/// item.Device. No macros are imported, and an empty or null ProfileIds list returns Error
		/// at once.
		/// </summary>
		public S3ImportStatus S3CloudImport(S3CloudImportItems item)
		{
			if (item != null && item.Device != null && item.CloudDevice != null &&
				item.ProfileIds != null && item.ProfileIds.Count > 0)
			{
				try
				{
					if (item.Device != null)
					{
						// Check importing device
						if (!IsCompatibleDeviceType(item.Device.Type, item.CloudDevice.Type))
						{
							return S3ImportStatus.Incompatible_Device;
						}

						// Import Profile
						var profileMap = ImportProfiles(item);

						// Import features
						return ImportFeatures(item, profileMap);
					}
				}
				catch (Exception ex)
				{
					_logger.Error($"S3CloudImport: Exception ${ex.Message}");
					return S3ImportStatus.Error;
				}
			}
			return S3ImportStatus.Error;
		}

		/// <summary>
		/// Lists devices whose DeviceInfo.xml is found under the storage root, for use as cloud
		/// import sources; a null device, a failed lookup or no files give an empty list.
		/// </summary>
		public List<Device> GetS3CloudDevices(Device device)
		{
			var devices = new List<Device>();
			if (device == null)
			{
				_logger.Error($"GetS3CloudDevices: device is null. Returning empty device list.");
				return devices;
			}

			var files = new List<string>();
			// GetDeviceStoragePath(null) gives the root searched for every DeviceInfo.xml.
			if (!_server.GetFilePaths(_util.GetDeviceStoragePath(null), "DeviceInfo.xml", ref files) || files.Count <= 0)
			{
				_logger.Error($"GetS3CloudDevices: Cannot get setting path from cloud.");
				return devices;
			}

			// When the caller's Product_ID has no known instance, product is null and the
			// base-product test below passes for every cloud device.
			var product = _deviceInstances.FirstOrDefault(x => x.Product_ID == device.Product_ID);
			foreach (var file in files)
			{
				// Files that fail to read come back null and are dropped.
				var cloudDevice = LoadDeviceInfoFromCloud(file);
				// A device is listed only if it is a different product from the caller's and of a
				// compatible type. The caller's base product, which holds the caller's own storage,
				// is also left out.
				if (cloudDevice != null &&
					cloudDevice.Product_ID != device.Product_ID &&
					product?.Base_Product_ID != cloudDevice.Product_ID &&
					IsCompatibleDeviceType(device.Type, cloudDevice.Type))
				{
					_logger.Info($"GetS3CloudDevices: Device added to list: {cloudDevice.Name}");
					devices.Add(cloudDevice);
				}
			}

			return devices;
		}

		/// <summary>
		/// Lists profiles stored for one Product_ID; pid 0, a failed listing or no files give an
		/// empty list.
		/// </summary>
		public List<Profile> GetS3CloudProfiles(uint pid)
		{
			var profiles = new List<Profile>();
			if (pid == 0)
			{
				_logger.Error($"GetS3CloudProfiles: pid is 0. Returning empty profile list.");
				return profiles;
			}

			var files = new List<string>();
			if (!_server.ReadFiles(_util.GetProfileFilePath(pid), ref files) || files.Count <= 0)
			{
				_logger.Error($"GetS3CloudProfiles: Cannot get setting path from cloud.");
				return profiles;
			}

			foreach (var file in files)
			{
				// Only files named by a guid are loaded; others are logged and skipped.
				if (!_util.IsValid(Path.GetFileNameWithoutExtension(file)))
				{
					_logger.Error($"GetS3CloudProfiles: Encountered invalid profile guid.");
					continue;
				}

				var profile = LoadProfileFromCloud(file);
				if (profile != null)
				{
					profiles.Add(profile);
				}
			}

			return profiles;
		}

		/// <summary>
		/// Lists the mappings feature of every profile stored for one Product_ID; pid 0 or a failed
		/// search gives an empty list.
		/// </summary>
		public List<Contract.MappingsLib.Mappings> GetS3CloudMappings(uint pid)
		{
			var mappingsList = new List<Contract.MappingsLib.Mappings>();
			if (pid == 0)
			{
				_logger.Error($"GetS3CloudMappings: pid is 0. Returning empty profile list.");
				return mappingsList;
			}

			var files = new List<string>();
			// An empty profile segment widens the search to every profile folder, looking for
			// files named after the mappings feature id.
			if (!_server.GetFilePaths(_util.GetFeatureStoragePath(pid.ToString(), ""), Contract.MappingsLib.Mappings._id.ToString() + ".xml", ref files))
			{
				_logger.Error($"GetS3CloudMappings: Cannot get setting path from cloud.");
				return mappingsList;
			}

			foreach (var file in files)
			{
				if (!_util.IsValid(Path.GetFileNameWithoutExtension(file)))
				{
					_logger.Error($"GetS3CloudMappings: Encountered invalid mapping guid.");
					continue;
				}
				// Loaded from the file's folder by feature id, because LoadCloudFeature takes a
				// folder plus id rather than a full path.
				var mapping = LoadCloudFeature<Contract.MappingsLib.Mappings>(Path.GetDirectoryName(file), Contract.MappingsLib.Mappings._id);

				if (mapping != null)
				{
					// The stored Profile id is replaced with a guid from the path. Each match that
					// parses and is not the feature id overwrites the last, so the last such guid
					// wins. Example: ".../<pid>/<P>/<mappings id>.xml" sets ProfileId to P.
					foreach (Match item in Regex.Matches(file, Utility.GUIDREGEX))
					{
						Guid id = Guid.Empty;
						if (Guid.TryParse(item.ToString(), out id) && !id.Equals(Contract.MappingsLib.Mappings._id))
						{
							mapping.Profile.ProfileId = id;
						}
					}
					mappingsList.Add(mapping);
				}
			}

			return mappingsList;
		}

		/// <summary>
		/// Same search and profile-id recovery as GetS3CloudMappings, for the keymappings feature.
		/// </summary>
		public List<Contract.KeymappingsLib.Keymappings> GetS3CloudKeymappings(uint pid)
		{
			var keymappingsList = new List<Contract.KeymappingsLib.Keymappings>();
			if (pid == 0)
			{
				_logger.Error($"GetS3CloudKeymappings: pid is 0. Returning empty profile list.");
				return keymappingsList;
			}

			var files = new List<string>();
			if (!_server.GetFilePaths(_util.GetFeatureStoragePath(pid.ToString(), ""), Contract.KeymappingsLib.Keymappings._id.ToString() + ".xml", ref files))
			{
				_logger.Error($"GetS3CloudKeymappings: Cannot get setting path from cloud.");
				return keymappingsList;
			}

			foreach (var file in files)
			{
				if (!_util.IsValid(Path.GetFileNameWithoutExtension(file)))
				{
					_logger.Error($"GetS3CloudKeymappings: Encountered invalid mapping guid.");
					continue;
				}
				var keymapping = LoadCloudFeature<Contract.KeymappingsLib.Keymappings>(Path.GetDirectoryName(file), Contract.KeymappingsLib.Keymappings._id);

				if (keymapping != null)
				{
					// The last guid in the path other than the keymappings feature id becomes the
					// profile id.
					foreach (Match item in Regex.Matches(file, Utility.GUIDREGEX))
					{
						Guid id = Guid.Empty;
						if (Guid.TryParse(item.ToString(), out id) && !id.Equals(Contract.KeymappingsLib.Keymappings._id))
						{
							keymapping.Profile.ProfileId = id;
						}
					}
					keymappingsList.Add(keymapping);
				}
			}

			return keymappingsList;
		}

		#endregion

		#region Import

		/// <summary>
		/// Writes each imported profile's features from the extracted Features/&lt;old id&gt;
		/// folder to storage under the new profile. An empty map returns NoProfilesImported. Only
		/// mappings or keymappings failures turn the result into Error, and the loop still handles
		/// the remaining profiles. Other features only log their failures.
		/// </summary>
		private S3ImportStatus ImportFeatures(string path, Device device,
												Dictionary<Guid, Contract.MacroLib.Macro> macroMap,
												Dictionary<Guid, Profile> profileMap)
		{
			if (profileMap?.Count <= 0)
			{
				return S3ImportStatus.NoProfilesImported;
			}

			var status = S3ImportStatus.Success;
			foreach (var item in profileMap)
			{
				// The "D" format matches the default Guid text used when export created the
				// Features folders.
				var profileId = item.Key.ToString("D");
				var subPath = Path.Combine(path, "Features", profileId);

				// Each call skips features the target lacks and files missing from the archive, so
				// the twelve types listed are copied only where both apply.
				CopyFeatureToStorage<Contract.AccelerationLib.Acceleration>(Contract.AccelerationLib.Acceleration._id, subPath, device, item.Value);
				CopyFeatureToStorage<Contract.GamingModeLib.GamingMode>(Contract.GamingModeLib.GamingMode._id, subPath, device, item.Value);
				CopyFeatureToStorage<Contract.LedBrightnessLib.LedBrightness>(Contract.LedBrightnessLib.LedBrightness._id, subPath, device, item.Value);
				CopyFeatureToStorage<Contract.LedBrightnessWirelessLib.LedBrightnessWireless>(Contract.LedBrightnessWirelessLib.LedBrightnessWireless._id, subPath, device, item.Value);
				CopyFeatureToStorage<Contract.LedPowerSettingsLib.LedPowerSettings>(Contract.LedPowerSettingsLib.LedPowerSettings._id, subPath, device, item.Value);
				CopyFeatureToStorage<Contract.PollingRateLib.PollingRate>(Contract.PollingRateLib.PollingRate._id, subPath, device, item.Value);
				CopyFeatureToStorage<Contract.Audio.EqualizerLib.Equalizer>(Contract.Audio.EqualizerLib.Equalizer._id, subPath, device, item.Value);
				CopyFeatureToStorage<Contract.System.FanControlLib.FanControl>(Contract.System.FanControlLib.FanControl._id, subPath, device, item.Value);
				CopyFeatureToStorage<Contract.System.FunctionSwitchLib.FunctionSwitch>(Contract.System.FunctionSwitchLib.FunctionSwitch._id, subPath, device, item.Value);
				CopyFeatureToStorage<Contract.System.LightingLib.SystemLighting>(Contract.System.LightingLib.SystemLighting._id, subPath, device, item.Value);
				CopyFeatureToStorage<Contract.System.PerformanceModeLib.PerformanceMode>(Contract.System.PerformanceModeLib.PerformanceMode._id, subPath, device, item.Value);
				CopyFeatureToStorage<Contract.System.SnipeModeLib.SnipeMode>(Contract.System.SnipeModeLib.SnipeMode._id, subPath, device, item.Value);
				// DPI and stages are clamped to the target's limits instead of being copied
				// verbatim.
				ImportDPI(subPath, device, item.Value);
				ImportDPIStages(subPath, device, item.Value);
				// Mappings and keymappings come last because they read macroMap and profileMap to
				// rewrite references to imported items.
				if (ImportMappings(subPath, device, item.Value, macroMap, profileMap) != S3ImportStatus.Success)
				{
					status = S3ImportStatus.Error;
				}
				if (ImportKeymappings(subPath, device, item.Value, macroMap, profileMap) != S3ImportStatus.Success)
				{
					status = S3ImportStatus.Error;
				}
			}

			return status;
		}

		/// <summary>
		/// Cloud version of the loop above. Features are read from the cloud device's storage under
		/// the old profile id, and only the seven plain types listed here are copied before DPI,
		/// mappings and keymappings.
		/// </summary>
		private S3ImportStatus ImportFeatures(S3CloudImportItems item, Dictionary<Guid, Profile> profileMap)
		{
			if (profileMap?.Count <= 0)
			{
				return S3ImportStatus.NoProfilesImported;
			}

			var status = S3ImportStatus.Success;
			foreach (var item2 in profileMap)
			{
				var profileId = item2.Key.ToString("D");
				// A storage path, not a folder on disk; the cloud load helpers read it through
				// _server.
				var subPath = _util.GetFeatureStoragePath(item.CloudDevice.Product_ID.ToString(), profileId);

				CopyFeatureToStorage<Contract.AccelerationLib.Acceleration>(Contract.AccelerationLib.Acceleration._id, subPath, item, item2.Value);
				CopyFeatureToStorage<Contract.GamingModeLib.GamingMode>(Contract.GamingModeLib.GamingMode._id, subPath, item, item2.Value);
				CopyFeatureToStorage<Contract.LedBrightnessLib.LedBrightness>(Contract.LedBrightnessLib.LedBrightness._id, subPath, item, item2.Value);
				CopyFeatureToStorage<Contract.LedBrightnessWirelessLib.LedBrightnessWireless>(Contract.LedBrightnessWirelessLib.LedBrightnessWireless._id, subPath, item, item2.Value);
				CopyFeatureToStorage<Contract.LedPowerSettingsLib.LedPowerSettings>(Contract.LedPowerSettingsLib.LedPowerSettings._id, subPath, item, item2.Value);
				CopyFeatureToStorage<Contract.PollingRateLib.PollingRate>(Contract.PollingRateLib.PollingRate._id, subPath, item, item2.Value);
				CopyFeatureToStorage<Contract.Audio.EqualizerLib.Equalizer>(Contract.Audio.EqualizerLib.Equalizer._id, subPath, item, item2.Value);
				ImportDPI(subPath, item, item2.Value);
				ImportDPIStages(subPath, item, item2.Value);
				if (ImportMappings(subPath, item, item2.Value, profileMap) != S3ImportStatus.Success)
				{
					status = S3ImportStatus.Error;
				}
				if (ImportKeymappings(subPath, item, item2.Value, profileMap) != S3ImportStatus.Success)
				{
					status = S3ImportStatus.Error;
				}
			}

			return status;
		}

		/// <summary>
		/// Copies the DPI feature with both axes clamped to the target device's limits. It does
		/// nothing when the target lacks DPI, when no resolver is found (the one for the device's
		/// Product_ID, else Id 0), when the file is absent or when the limits cannot be read.
		/// </summary>
		private void ImportDPI(string featureFolderPath, Device device, Profile profile)
		{
			if (!_featureManager.HasFeature(device, Contract.DPILib.DPI._id)) { return; }

			var dpiResolver = _dpiLimitsResolvers?.FirstOrDefault(r => r.Id == device.Product_ID);
			if (dpiResolver == null) { dpiResolver = _dpiLimitsResolvers?.FirstOrDefault(r => r.Id == 0); }
			if (dpiResolver == null)
			{
				_logger.Error($"ImportDPI: Cannot find DPI resolver for {device.Name}");
				return;
			}

			// Load DPI
			var local = LoadFeature<Contract.DPILib.DPI>(featureFolderPath, Contract.DPILib.DPI._id);
			if (local == null) { return; }

			// Get DPI Limits
			var dpiLimit = new DPILimits() { Device = device.Clone() };
			// The resolver fills dpiLimit by ref for the device set on it; a false return skips
			// the write.
			if (dpiResolver?.Get(ref dpiLimit) == false)
			{
				_logger.Error($"ImportDPI: Cannot get DPILimits.");
				return;
			}

			// Limit DPI values between minimum and maximum
			if (local.X < dpiLimit.Minimum) { local.X = dpiLimit.Minimum; }
			if (local.X > dpiLimit.Maximum) { local.X = dpiLimit.Maximum; }
			if (local.Y < dpiLimit.Minimum) { local.Y = dpiLimit.Minimum; }
			if (local.Y > dpiLimit.Maximum) { local.Y = dpiLimit.Maximum; }

			// Assign profile
			local.Profile = profile.Clone();
			// A failed write is only logged; the caller sees no error.
			if (_server?.Write(_util.GetFeatureStoragePath(local, profile.ProfileId.ToString()),
				local.Feature.Id.ToString(), local) == false)
			{
				_logger.Error($"ImportDPI: Failed to write {local.Feature.Name} to storage.");
			}
		}

		/// <summary>
		/// Same as the zip version, but the DPI feature is read from cloud storage under the source
		/// profile.
		/// </summary>
		private void ImportDPI(string featureFolderPath, S3CloudImportItems item, Profile profile)
		{
			if (!_featureManager.HasFeature(item.Device, Contract.DPILib.DPI._id)) { return; }

			var dpiResolver = _dpiLimitsResolvers?.FirstOrDefault(r => r.Id == item.Device.Product_ID);
			if (dpiResolver == null) { dpiResolver = _dpiLimitsResolvers?.FirstOrDefault(r => r.Id == 0); }
			if (dpiResolver == null)
			{
				_logger.Error($"ImportDPI: Cannot find DPI resolver for {item.Device.Name}");
				return;
			}

			// Load DPI
			var local = LoadCloudFeature<Contract.DPILib.DPI>(featureFolderPath, Contract.DPILib.DPI._id);
			if (local == null) { return; }

			// Get DPI Limits
			var dpiLimit = new DPILimits() { Device = item.Device.Clone() };
			if (dpiResolver?.Get(ref dpiLimit) == false)
			{
				_logger.Error($"ImportDPI: Cannot get DPILimits.");
				return;
			}

			// Limit DPI values between minimum and maximum
			if (local.X < dpiLimit.Minimum) { local.X = dpiLimit.Minimum; }
			if (local.X > dpiLimit.Maximum) { local.X = dpiLimit.Maximum; }
			if (local.Y < dpiLimit.Minimum) { local.Y = dpiLimit.Minimum; }
			if (local.Y > dpiLimit.Maximum) { local.Y = dpiLimit.Maximum; }

			// Assign profile
			local.Profile = profile.Clone();
			if (_server?.Write(_util.GetFeatureStoragePath(local, profile.ProfileId.ToString()),
				local.Feature.Id.ToString(), local) == false)
			{
				_logger.Error($"ImportDPI: Failed to write {local.Feature.Name} to storage.");
			}
		}

		/// <summary>
		/// Copies the DPI stages feature, clamping each stage's X and Y to the target's limits, and
		/// stops on the same conditions as ImportDPI.
		/// </summary>
		private void ImportDPIStages(string featureFolderPath, Device device, Profile profile)
		{
			if (!_featureManager.HasFeature(device, Contract.DPIStagesLib.DPIStages._id)) { return; }

			var dpiResolver = _dpiLimitsResolvers?.FirstOrDefault(r => r.Id == device.Product_ID);
			if (dpiResolver == null) { dpiResolver = _dpiLimitsResolvers?.FirstOrDefault(r => r.Id == 0); }
			if (dpiResolver == null)
			{
				_logger.Error($"ImportDPIStages: Cannot find DPI resolver for {device.Name}");
				return;
			}

			// Load DPI
			var local = LoadFeature<Contract.DPIStagesLib.DPIStages>(featureFolderPath, Contract.DPIStagesLib.DPIStages._id);
			if (local == null) { return; }

			// Get DPI Limits
			var dpiLimit = new DPILimits() { Device = device.Clone() };
			if (dpiResolver?.Get(ref dpiLimit) == false)
			{
				_logger.Error($"ImportDPIStages: Cannot get DPILimits.");
				return;
			}

			// Limit DPI values between minimum and maximum
			for (int ctr = 0; ctr < local.Stages.Count; ctr++)
			{
				if (local.Stages[ctr].X < dpiLimit.Minimum) { local.Stages[ctr].X = dpiLimit.Minimum; }
				if (local.Stages[ctr].X > dpiLimit.Maximum) { local.Stages[ctr].X = dpiLimit.Maximum; }
				if (local.Stages[ctr].Y < dpiLimit.Minimum) { local.Stages[ctr].Y = dpiLimit.Minimum; }
				if (local.Stages[ctr].Y > dpiLimit.Maximum) { local.Stages[ctr].Y = dpiLimit.Maximum; }
			}

			// Assign profile
			local.Profile = profile.Clone();
			if (_server?.Write(_util.GetFeatureStoragePath(local, profile.ProfileId.ToString()),
				local.Feature.Id.ToString(), local) == false)
			{
				_logger.Error($"ImportDPIStages: Failed to write {local.Feature.Name} to storage.");
			}
		}

		/// <summary>
		/// Cloud counterpart of the stages import, reading the source from storage.
		/// </summary>
		private void ImportDPIStages(string featureFolderPath, S3CloudImportItems item, Profile profile)
		{
			if (!_featureManager.HasFeature(item.Device, Contract.DPIStagesLib.DPIStages._id)) { return; }

			var dpiResolver = _dpiLimitsResolvers?.FirstOrDefault(r => r.Id == item.Device.Product_ID);
			if (dpiResolver == null) { dpiResolver = _dpiLimitsResolvers?.FirstOrDefault(r => r.Id == 0); }
			if (dpiResolver == null)
			{
				_logger.Error($"ImportDPIStages: Cannot find DPI resolver for {item.Device.Name}");
				return;
			}

			// Load DPI
			var local = LoadCloudFeature<Contract.DPIStagesLib.DPIStages>(featureFolderPath, Contract.DPIStagesLib.DPIStages._id);
			if (local == null) { return; }

			// Get DPI Limits
			var dpiLimit = new DPILimits() { Device = item.Device.Clone() };
			if (dpiResolver?.Get(ref dpiLimit) == false)
			{
				_logger.Error($"ImportDPIStages: Cannot get DPILimits.");
				return;
			}

			// Limit DPI values between minimum and maximum
			for (int ctr = 0; ctr < local.Stages.Count; ctr++)
			{
				if (local.Stages[ctr].X < dpiLimit.Minimum) { local.Stages[ctr].X = dpiLimit.Minimum; }
				if (local.Stages[ctr].X > dpiLimit.Maximum) { local.Stages[ctr].X = dpiLimit.Maximum; }
				if (local.Stages[ctr].Y < dpiLimit.Minimum) { local.Stages[ctr].Y = dpiLimit.Minimum; }
				if (local.Stages[ctr].Y > dpiLimit.Maximum) { local.Stages[ctr].Y = dpiLimit.Maximum; }
			}

			// Assign profile
			local.Profile = profile.Clone();
			if (_server?.Write(_util.GetFeatureStoragePath(local, profile.ProfileId.ToString()),
				local.Feature.Id.ToString(), local) == false)
			{
				_logger.Error($"ImportDPIStages: Failed to write {local.Feature.Name} to storage.");
			}
		}

		/// <summary>
		/// Rebuilds mappings from the target's defaults, so only keys in the default list survive,
		/// and keys missing from the export keep their default entries. Returns Success when the
		/// device lacks mappings or when storage writes fail (which are only logged). Returns Error
		/// for a missing resolver, a missing mappings file or unreadable defaults.
		/// </summary>
		private S3ImportStatus ImportMappings(string featureFolderPath, Device device, Profile profile,
										Dictionary<Guid, Contract.MacroLib.Macro> macroMap,
										Dictionary<Guid, Profile> profileMap)
		{
			if (!_featureManager.HasFeature(device, Contract.MappingsLib.Mappings._id)) { return S3ImportStatus.Success; }

			var mappingResolver = _mappingResolvers?.FirstOrDefault(r => r.Id == device.Product_ID);
			if (mappingResolver == null) { mappingResolver = _mappingResolvers?.FirstOrDefault(r => r.Id == 0); }
			if (mappingResolver == null)
			{
				_logger.Error($"ImportMappings: Cannot find mapping resolver for {device.Name}");
				return S3ImportStatus.Error;
			}

			// Load Mappings
			var local = LoadFeature<Contract.MappingsLib.Mappings>(featureFolderPath, Contract.MappingsLib.Mappings._id);
			if (local == null) { return S3ImportStatus.Error; }

			// Load Default Mappings
			var defaultMappings = new Contract.MappingsLib.Mappings() { Profile = profile.Clone() };
			// Read replaces defaultMappings by ref, which is why the profile is set again after
			// the read.
			if (_local?.Read<Contract.MappingsLib.Mappings>(_util.GetDefaultFilePath(defaultMappings), ref defaultMappings) == false)
			{
				_logger.Error($"ImportMappings: Cannot read default mappings.");
				return S3ImportStatus.Error;
			}

			defaultMappings.Profile = profile.Clone();

			// A missing DPI resolver or failed limits read only logs; dpiLimit then stays null or
			// is set null, and clutch values are copied unclamped through the else branch.
			var dpiResolver = _dpiLimitsResolvers?.FirstOrDefault(r => r.Id == device.Product_ID);
			if (dpiResolver == null) { dpiResolver = _dpiLimitsResolvers?.FirstOrDefault(r => r.Id == 0); }
			if (dpiResolver == null) { _logger.Error($"ImportMappings: Cannot find DPI resolver for {device.Name}"); }

			var dpiLimit = new DPILimits() { Device = device.Clone() };
			if (dpiResolver?.Get(ref dpiLimit) == false)
			{
				_logger.Error($"ImportMappings: Cannot get DPILimits.");
				dpiLimit = null;
			}

			// Replace default mappings with local ones if it exists
			for (int mappingIndex = 0; mappingIndex < defaultMappings.MappingList.Count; mappingIndex++)
			{
				// FindIndex returns the first local entry for the same key, or -1, which keeps the
				// default entry.
				int index = local.MappingList.FindIndex(x =>
						x.IsSameKey(defaultMappings.MappingList[mappingIndex]));
				if (index >= 0)
				{
					switch (local.MappingList[index].MappingGroup)
					{
						// A macro entry is taken only when that macro was imported, and it then
						// points to the new macro's Guid; otherwise the default entry stays.
						case Contract.MappingsLib.MappingGroup.Macro:
							if (macroMap.ContainsKey(local.MappingList[index].MacroGroup.Id))
							{
								defaultMappings.MappingList[mappingIndex] = local.MappingList[index].Clone();
								defaultMappings.MappingList[mappingIndex].MacroGroup.Id =
									macroMap[local.MappingList[index].MacroGroup.Id].Guid;
							}
							break;
						// A profile entry is taken with the new profile when that profile was
						// imported. It is taken unchanged when a profile with that id already
						// exists in the target's storage, and otherwise the default stays.
						case Contract.MappingsLib.MappingGroup.Profile:
							var storedProfile = new Profile();
							if (profileMap.ContainsKey(local.MappingList[index].ProfileGroup.ProfileId))
							{
								defaultMappings.MappingList[mappingIndex] = local.MappingList[index].Clone();
								defaultMappings.MappingList[mappingIndex].ProfileGroup =
									profileMap[local.MappingList[index].ProfileGroup.ProfileId].Clone();
							}
							else if (_server?.Read(_util.GetProfileFilePath(device.Product_ID),
										local.MappingList[index].ProfileGroup.ProfileId.ToString(),
										ref storedProfile) == true)
							{
								defaultMappings.MappingList[mappingIndex] = local.MappingList[index].Clone();
							}
							break;
						// Only DPI clutch entries are clamped, and only when limits were read;
						// e.g. limits 400..6400 turn a clutch of (200, 7000) into (400, 6400).
						case Contract.MappingsLib.MappingGroup.Sensitivity:
							if (local.MappingList[index].SensitivityGroup?.SensitivityAssignment ==
								Contract.MappingsLib.SensitivityAssignment.DPI_Clutch &&
								dpiResolver != null && dpiLimit != null)
							{
								defaultMappings.MappingList[mappingIndex] = local.MappingList[index].Clone();
								if (defaultMappings.MappingList[mappingIndex].SensitivityGroup.X < dpiLimit.Minimum)
								{
									defaultMappings.MappingList[mappingIndex].SensitivityGroup.X = dpiLimit.Minimum;
								}
								if (defaultMappings.MappingList[mappingIndex].SensitivityGroup.X > dpiLimit.Maximum)
								{
									defaultMappings.MappingList[mappingIndex].SensitivityGroup.X = dpiLimit.Maximum;
								}
								if (defaultMappings.MappingList[mappingIndex].SensitivityGroup.Y < dpiLimit.Minimum)
								{
									defaultMappings.MappingList[mappingIndex].SensitivityGroup.Y = dpiLimit.Minimum;
								}
								if (defaultMappings.MappingList[mappingIndex].SensitivityGroup.Y > dpiLimit.Maximum)
								{
									defaultMappings.MappingList[mappingIndex].SensitivityGroup.Y = dpiLimit.Maximum;
								}
							}
							else
							{
								defaultMappings.MappingList[mappingIndex] = local.MappingList[index].Clone();
							}
							break;
						// Every other group is copied from the export as it is.
						default:
							defaultMappings.MappingList[mappingIndex] = local.MappingList[index].Clone();
							break;
					}
				}
			}

			// Write new defaults
			if (_server?.Write(_util.GetFeatureStoragePath(defaultMappings, profile.ProfileId.ToString()),
				defaultMappings.Feature.Id.ToString(), defaultMappings) == false)
			{
				_logger.Error($"ImportMappings: Failed to write {defaultMappings.Feature.Name} to storage.");
			}
			return S3ImportStatus.Success;
		}

		/// <summary>
		/// Builds new keymappings from the target's default keymap: every exported keymap becomes a
		/// copy of the first default keymap with the exported name and a new id, and its entries
		/// are then filled as in ImportMappings. Returns Error for a missing resolver, file,
		/// defaults or default keymap, and Success otherwise, even when the write fails.
		/// </summary>
		private S3ImportStatus ImportKeymappings(string featureFolderPath, Device device, Profile profile,
										   Dictionary<Guid, Contract.MacroLib.Macro> macroMap,
										   Dictionary<Guid, Profile> profileMap)
		{
			if (!_featureManager.HasFeature(device, Contract.KeymappingsLib.Keymappings._id)) { return S3ImportStatus.Success; }

			var keymappingResolver = _keymappingResolvers?.FirstOrDefault(r => r.Id == device.Product_ID);
			if (keymappingResolver == null) { keymappingResolver = _keymappingResolvers?.FirstOrDefault(r => r.Id == 0); }
			if (keymappingResolver == null)
			{
				_logger.Error($"ImportKeymappings: Cannot find keymappings resolver for {device.Name}");
				return S3ImportStatus.Error;
			}

			// Load Keymappings
			var local = LoadFeature<Contract.KeymappingsLib.Keymappings>(featureFolderPath, Contract.KeymappingsLib.Keymappings._id);
			if (local == null) { return S3ImportStatus.Error; }

			// Load default keymappings
			var@default = new Contract.KeymappingsLib.Keymappings() { Profile = profile.Clone() };
			if (_local?.Read<Contract.KeymappingsLib.Keymappings>(_util.GetDefaultFilePath(@default), ref @default) == false)
			{
				_logger.Error($"ImportKeymappings: Cannot read default keymappings.");
				return S3ImportStatus.Error;
			}

			// Only the first default keymap is used as the template for every new keymap.
			var defaultKeymap = @default.KeymapList.FirstOrDefault();
			if (defaultKeymap == null)
			{
				_logger.Error($"ImportKeymappings: Default keymapping value not found.");
				return S3ImportStatus.Error;
			}

			// Replace keymapping list with local keymappings
			var keyMap = new Dictionary<Guid, Guid>();
			var newKeymappings = new Contract.KeymappingsLib.Keymappings() { Profile = profile.Clone() };
			// Example: exported keymaps A (active) and B give A' and B' with new ids, keyMap
			// {A→A', B→B'}, and ActiveKeymapId A'. A duplicate exported id makes Add throw, which
			// ends the import with Error.
			foreach (var keymapping in local.KeymapList)
			{
				defaultKeymap.Name = keymapping.Name;
				defaultKeymap.Id = Guid.NewGuid();
				keyMap.Add(keymapping.Id, defaultKeymap.Id);
				if (keymapping.Id.Equals(local.ActiveKeymapId))
				{
					newKeymappings.ActiveKeymapId = defaultKeymap.Id;
				}
				// The template object is changed on every pass, so only a clone can be stored;
				// storing the template itself would leave all entries sharing its last name and
				// id.
				newKeymappings.KeymapList.Add(defaultKeymap.Clone());
			}

			newKeymappings.Profile = profile.Clone();

			var dpiResolver = _dpiLimitsResolvers?.FirstOrDefault(r => r.Id == device.Product_ID);
			if (dpiResolver == null) { dpiResolver = _dpiLimitsResolvers?.FirstOrDefault(r => r.Id == 0); }
			if (dpiResolver == null) { _logger.Error($"ImportMappings: Cannot find DPI resolver for {device.Name}"); }

			var dpiLimit = new DPILimits() { Device = device.Clone() };
			if (dpiResolver?.Get(ref dpiLimit) == false)
			{
				_logger.Error($"ImportMappings: Cannot get DPILimits.");
				dpiLimit = null;
			}

			// Replace macro and profile assignments in new keymappings
			for (int keymappingIndex = 0; keymappingIndex < newKeymappings.KeymapList.Count; keymappingIndex++)
			{
				for (int mappingIndex = 0; mappingIndex < newKeymappings.KeymapList[keymappingIndex].MappingList.Count; mappingIndex++)
				{
					int index = local.KeymapList[keymappingIndex].MappingList.FindIndex(x =>
							x.IsSameKey(newKeymappings.KeymapList[keymappingIndex].MappingList[mappingIndex]));
					if (index >= 0)
					{
						switch (local.KeymapList[keymappingIndex].MappingList[index].MappingGroup)
						{
							case Contract.MappingsLib.MappingGroup.Macro:
								if (macroMap.ContainsKey(local.KeymapList[keymappingIndex].MappingList[index].MacroGroup.Id))
								{
									newKeymappings.KeymapList[keymappingIndex].MappingList[mappingIndex] = local.KeymapList[keymappingIndex].MappingList[index].Clone();
									newKeymappings.KeymapList[keymappingIndex].MappingList[mappingIndex].MacroGroup.Id =
										macroMap[local.KeymapList[keymappingIndex].MappingList[index].MacroGroup.Id].Guid;
								}
								break;
							case Contract.MappingsLib.MappingGroup.Profile:
								var profiless = new Profile();
								if (profileMap.ContainsKey(local.KeymapList[keymappingIndex].MappingList[index].ProfileGroup.ProfileId))
								{
									newKeymappings.KeymapList[keymappingIndex].MappingList[mappingIndex] = local.KeymapList[keymappingIndex].MappingList[index].Clone();
									newKeymappings.KeymapList[keymappingIndex].MappingList[mappingIndex].ProfileGroup =
										profileMap[local.KeymapList[keymappingIndex].MappingList[index].ProfileGroup.ProfileId].Clone();
								}
								else if (_server?.Read(_util.GetProfileFilePath(device.Product_ID),
											local.KeymapList[keymappingIndex].MappingList[index].ProfileGroup.ProfileId.ToString(),
											ref profiless) == true)
								{
									newKeymappings.KeymapList[keymappingIndex].MappingList[mappingIndex] = local.KeymapList[keymappingIndex].MappingList[index].Clone();
								}
								break;
							// A keymap-switch entry is taken only when its target keymap was
							// exported, and is pointed at that keymap's new id.
							case Contract.MappingsLib.MappingGroup.Keymap:
								if (keyMap.ContainsKey(local.KeymapList[keymappingIndex].MappingList[index].KeymapGroup.Id))
								{
									newKeymappings.KeymapList[keymappingIndex].MappingList[mappingIndex] = local.KeymapList[keymappingIndex].MappingList[index].Clone();
									newKeymappings.KeymapList[keymappingIndex].MappingList[mappingIndex].KeymapGroup.Id = keyMap[local.KeymapList[keymappingIndex].MappingList[index].KeymapGroup.Id];
								}
								break;
							case Contract.MappingsLib.MappingGroup.Sensitivity:
								if (local.KeymapList[keymappingIndex].MappingList[index].SensitivityGroup?.SensitivityAssignment ==
									Contract.MappingsLib.SensitivityAssignment.DPI_Clutch &&
									dpiResolver != null && dpiLimit != null)
								{
									newKeymappings.KeymapList[keymappingIndex].MappingList[mappingIndex] = local.KeymapList[keymappingIndex].MappingList[index].Clone();
									if (newKeymappings.KeymapList[keymappingIndex].MappingList[mappingIndex].SensitivityGroup.X < dpiLimit.Minimum)
									{
										newKeymappings.KeymapList[keymappingIndex].MappingList[mappingIndex].SensitivityGroup.X = dpiLimit.Minimum;
									}
									if (newKeymappings.KeymapList[keymappingIndex].MappingList[mappingIndex].SensitivityGroup.X > dpiLimit.Maximum)
									{
										newKeymappings.KeymapList[keymappingIndex].MappingList[mappingIndex].SensitivityGroup.X = dpiLimit.Maximum;
									}
									if (newKeymappings.KeymapList[keymappingIndex].MappingList[mappingIndex].SensitivityGroup.Y < dpiLimit.Minimum)
									{
										newKeymappings.KeymapList[keymappingIndex].MappingList[mappingIndex].SensitivityGroup.Y = dpiLimit.Minimum;
									}
									if (newKeymappings.KeymapList[keymappingIndex].MappingList[mappingIndex].SensitivityGroup.Y > dpiLimit.Maximum)
									{
										newKeymappings.KeymapList[keymappingIndex].MappingList[mappingIndex].SensitivityGroup.Y = dpiLimit.Maximum;
									}
								}
								else
								{
									newKeymappings.KeymapList[keymappingIndex].MappingList[mappingIndex] = local.KeymapList[keymappingIndex].MappingList[index].Clone();
								}
								break;
							default:
								newKeymappings.KeymapList[keymappingIndex].MappingList[mappingIndex] = local.KeymapList[keymappingIndex].MappingList[index].Clone();
								break;
						}
					}
				}

			}

			// Write new keymapping
			if (_server?.Write(_util.GetFeatureStoragePath(newKeymappings, profile.ProfileId.ToString()),
				newKeymappings.Feature.Id.ToString(), newKeymappings) == false)
			{
				_logger.Error($"ImportKeymappings: Failed to write {newKeymappings.Feature.Name} to storage.");
			}
			return S3ImportStatus.Success;
		}

		/// <summary>
		/// Cloud version of ImportMappings. No macro map exists, so macro entries fall to the
		/// default branch and keep their source ids. A profile entry whose profile was not imported
		/// keeps the default entry, without the storage lookup the zip version does.
		/// </summary>
		private S3ImportStatus ImportMappings(string featureFolderPath, S3CloudImportItems item, Profile profile,
										Dictionary<Guid, Profile> profileMap)
		{
			if (!_featureManager.HasFeature(item.Device, Contract.MappingsLib.Mappings._id)) { return S3ImportStatus.Success; }

			var mappingResolver = _mappingResolvers?.FirstOrDefault(r => r.Id == item.Device.Product_ID);
			if (mappingResolver == null) { mappingResolver = _mappingResolvers?.FirstOrDefault(r => r.Id == 0); }
			if (mappingResolver == null)
			{
				_logger.Error($"ImportMappings: Cannot find mapping resolver for {item.Device.Name}");
				return S3ImportStatus.Error;
			}

			// Load Mappings
			var local = LoadCloudFeature<Contract.MappingsLib.Mappings>(featureFolderPath, Contract.MappingsLib.Mappings._id);
			if (local == null) { return S3ImportStatus.Error; }

			// Load Default Mappings
			var defaultMappings = new Contract.MappingsLib.Mappings() { Profile = profile.Clone() };
			if (_local?.Read<Contract.MappingsLib.Mappings>(_util.GetDefaultFilePath(defaultMappings), ref defaultMappings) == false)
			{
				_logger.Error($"ImportMappings: Cannot read default mappings.");
				return S3ImportStatus.Error;
			}

			defaultMappings.Profile = profile.Clone();

			var dpiResolver = _dpiLimitsResolvers?.FirstOrDefault(r => r.Id == item.Device.Product_ID);
			if (dpiResolver == null) { dpiResolver = _dpiLimitsResolvers?.FirstOrDefault(r => r.Id == 0); }
			if (dpiResolver == null) { _logger.Error($"ImportMappings: Cannot find DPI resolver for {item.Device.Name}"); }

			var dpiLimit = new DPILimits() { Device = item.Device.Clone() };
			if (dpiResolver?.Get(ref dpiLimit) == false)
			{
				_logger.Error($"ImportMappings: Cannot get DPILimits.");
				dpiLimit = null;
			}

			// Replace default mappings with local ones if it exists
			for (int mappingIndex = 0; mappingIndex < defaultMappings.MappingList.Count; mappingIndex++)
			{
				int index = local.MappingList.FindIndex(x =>
						x.IsSameKey(defaultMappings.MappingList[mappingIndex]));
				if (index >= 0)
				{
					switch (local.MappingList[index].MappingGroup)
					{
						case Contract.MappingsLib.MappingGroup.Profile:
							if (profileMap.ContainsKey(local.MappingList[index].ProfileGroup.ProfileId))
							{
								defaultMappings.MappingList[mappingIndex] = local.MappingList[index].Clone();
								defaultMappings.MappingList[mappingIndex].ProfileGroup =
									profileMap[local.MappingList[index].ProfileGroup.ProfileId].Clone();
							}
							break;
						case Contract.MappingsLib.MappingGroup.Sensitivity:
							if (local.MappingList[index].SensitivityGroup?.SensitivityAssignment ==
								Contract.MappingsLib.SensitivityAssignment.DPI_Clutch &&
								dpiResolver != null && dpiLimit != null)
							{
								defaultMappings.MappingList[mappingIndex] = local.MappingList[index].Clone();
								if (defaultMappings.MappingList[mappingIndex].SensitivityGroup.X < dpiLimit.Minimum)
								{
									defaultMappings.MappingList[mappingIndex].SensitivityGroup.X = dpiLimit.Minimum;
								}
								if (defaultMappings.MappingList[mappingIndex].SensitivityGroup.X > dpiLimit.Maximum)
								{
									defaultMappings.MappingList[mappingIndex].SensitivityGroup.X = dpiLimit.Maximum;
								}
								if (defaultMappings.MappingList[mappingIndex].SensitivityGroup.Y < dpiLimit.Minimum)
								{
									defaultMappings.MappingList[mappingIndex].SensitivityGroup.Y = dpiLimit.Minimum;
								}
								if (defaultMappings.MappingList[mappingIndex].SensitivityGroup.Y > dpiLimit.Maximum)
								{
									defaultMappings.MappingList[mappingIndex].SensitivityGroup.Y = dpiLimit.Maximum;
								}
							}
							else
							{
								defaultMappings.MappingList[mappingIndex] = local.MappingList[index].Clone();
							}
							break;
						default:
							defaultMappings.MappingList[mappingIndex] = local.MappingList[index].Clone();
							break;
					}
				}
			}

			// Write new defaults
			if (_server?.Write(_util.GetFeatureStoragePath(defaultMappings, profile.ProfileId.ToString()),
				defaultMappings.Feature.Id.ToString(), defaultMappings) == false)
			{
				_logger.Error($"ImportMappings: Failed to write {defaultMappings.Feature.Name} to storage.");
			}
			return S3ImportStatus.Success;
		}

		/// <summary>
		/// Cloud version of ImportKeymappings, with the same template rebuild and keymap id
		/// translation. Macro entries are copied unchanged, and profile entries are taken only for
		/// imported profiles.
		/// </summary>
		private S3ImportStatus ImportKeymappings(string featureFolderPath, S3CloudImportItems item, Profile profile,
										   Dictionary<Guid, Profile> profileMap)
		{
			if (!_featureManager.HasFeature(item.Device, Contract.KeymappingsLib.Keymappings._id)) { return S3ImportStatus.Success; }

			var keymappingResolver = _keymappingResolvers?.FirstOrDefault(r => r.Id == item.Device.Product_ID);
			if (keymappingResolver == null) { keymappingResolver = _keymappingResolvers?.FirstOrDefault(r => r.Id == 0); }
			if (keymappingResolver == null)
			{
				_logger.Error($"ImportKeymappings: Cannot find keymappings resolver for {item.Device.Name}");
				return S3ImportStatus.Error;
			}

			// Load Keymappings
			var local = LoadCloudFeature<Contract.KeymappingsLib.Keymappings>(featureFolderPath, Contract.KeymappingsLib.Keymappings._id);
			if (local == null) { return S3ImportStatus.Error; }

			// Load default keymappings
			var@default = new Contract.KeymappingsLib.Keymappings() { Profile = profile.Clone() };
			if (_local?.Read<Contract.KeymappingsLib.Keymappings>(_util.GetDefaultFilePath(@default), ref @default) == false)
			{
				_logger.Error($"ImportKeymappings: Cannot read default keymappings.");
				return S3ImportStatus.Error;
			}

			var defaultKeymap = @default.KeymapList.FirstOrDefault();
			if (defaultKeymap == null)
			{
				_logger.Error($"ImportKeymappings: Default keymapping value not found.");
				return S3ImportStatus.Error;
			}

			// Replace keymapping list with local keymappings
			var keyMap = new Dictionary<Guid, Guid>();
			var newKeymappings = new Contract.KeymappingsLib.Keymappings() { Profile = profile.Clone() };
			// As in the zip version, each source keymap gets a fresh id and a clone of the first
			// default keymap.
			foreach (var keymapping in local.KeymapList)
			{
				defaultKeymap.Name = keymapping.Name;
				defaultKeymap.Id = Guid.NewGuid();
				keyMap.Add(keymapping.Id, defaultKeymap.Id);
				if (keymapping.Id.Equals(local.ActiveKeymapId))
				{
					newKeymappings.ActiveKeymapId = defaultKeymap.Id;
				}
				newKeymappings.KeymapList.Add(defaultKeymap.Clone());
			}

			newKeymappings.Profile = profile.Clone();

			var dpiResolver = _dpiLimitsResolvers?.FirstOrDefault(r => r.Id == item.Device.Product_ID);
			if (dpiResolver == null) { dpiResolver = _dpiLimitsResolvers?.FirstOrDefault(r => r.Id == 0); }
			if (dpiResolver == null) { _logger.Error($"ImportKeymappings: Cannot find DPI resolver for {item.Device.Name}"); }

			var dpiLimit = new DPILimits() { Device = item.Device.Clone() };
			if (dpiResolver?.Get(ref dpiLimit) == false)
			{
				_logger.Error($"ImportKeymappings: Cannot get DPILimits.");
				dpiLimit = null;
			}

			// Replace macro and profile assignments in new keymappings
			for (int keymappingIndex = 0; keymappingIndex < newKeymappings.KeymapList.Count; keymappingIndex++)
			{
				for (int mappingIndex = 0; mappingIndex < newKeymappings.KeymapList[keymappingIndex].MappingList.Count; mappingIndex++)
				{
					int index = local.KeymapList[keymappingIndex].MappingList.FindIndex(x =>
							x.IsSameKey(newKeymappings.KeymapList[keymappingIndex].MappingList[mappingIndex]));
					if (index >= 0)
					{
						switch (local.KeymapList[keymappingIndex].MappingList[index].MappingGroup)
						{
							case Contract.MappingsLib.MappingGroup.Profile:
								if (profileMap.ContainsKey(local.KeymapList[keymappingIndex].MappingList[index].ProfileGroup.ProfileId))
								{
									newKeymappings.KeymapList[keymappingIndex].MappingList[mappingIndex] = local.KeymapList[keymappingIndex].MappingList[index].Clone();
									newKeymappings.KeymapList[keymappingIndex].MappingList[mappingIndex].ProfileGroup =
										profileMap[local.KeymapList[keymappingIndex].MappingList[index].ProfileGroup.ProfileId].Clone();
								}
								break;
							case Contract.MappingsLib.MappingGroup.Keymap:
								if (keyMap.ContainsKey(local.KeymapList[keymappingIndex].MappingList[index].KeymapGroup.Id))
								{
									newKeymappings.KeymapList[keymappingIndex].MappingList[mappingIndex] = local.KeymapList[keymappingIndex].MappingList[index].Clone();
									newKeymappings.KeymapList[keymappingIndex].MappingList[mappingIndex].KeymapGroup.Id = keyMap[local.KeymapList[keymappingIndex].MappingList[index].KeymapGroup.Id];
								}
								break;
							case Contract.MappingsLib.MappingGroup.Sensitivity:
								if (local.KeymapList[keymappingIndex].MappingList[index].SensitivityGroup?.SensitivityAssignment ==
									Contract.MappingsLib.SensitivityAssignment.DPI_Clutch &&
									dpiResolver != null && dpiLimit != null)
								{
									newKeymappings.KeymapList[keymappingIndex].MappingList[mappingIndex] = local.KeymapList[keymappingIndex].MappingList[index].Clone();
									if (newKeymappings.KeymapList[keymappingIndex].MappingList[mappingIndex].SensitivityGroup.X < dpiLimit.Minimum)
									{
										newKeymappings.KeymapList[keymappingIndex].MappingList[mappingIndex].SensitivityGroup.X = dpiLimit.Minimum;
									}
									if (newKeymappings.KeymapList[keymappingIndex].MappingList[mappingIndex].SensitivityGroup.X > dpiLimit.Maximum)
									{
										newKeymappings.KeymapList[keymappingIndex].MappingList[mappingIndex].SensitivityGroup.X = dpiLimit.Maximum;
									}
									if (newKeymappings.KeymapList[keymappingIndex].MappingList[mappingIndex].SensitivityGroup.Y < dpiLimit.Minimum)
									{
										newKeymappings.KeymapList[keymappingIndex].MappingList[mappingIndex].SensitivityGroup.Y = dpiLimit.Minimum;
									}
									if (newKeymappings.KeymapList[keymappingIndex].MappingList[mappingIndex].SensitivityGroup.Y > dpiLimit.Maximum)
									{
										newKeymappings.KeymapList[keymappingIndex].MappingList[mappingIndex].SensitivityGroup.Y = dpiLimit.Maximum;
									}
								}
								else
								{
									newKeymappings.KeymapList[keymappingIndex].MappingList[mappingIndex] = local.KeymapList[keymappingIndex].MappingList[index].Clone();
								}
								break;
							default:
								newKeymappings.KeymapList[keymappingIndex].MappingList[mappingIndex] = local.KeymapList[keymappingIndex].MappingList[index].Clone();
								break;
						}
					}
				}

			}

			// Write new keymapping
			if (_server?.Write(_util.GetFeatureStoragePath(newKeymappings, profile.ProfileId.ToString()),
				newKeymappings.Feature.Id.ToString(), newKeymappings) == false)
			{
				_logger.Error($"ImportKeymappings: Failed to write {newKeymappings.Feature.Name} to storage.");
			}
			return S3ImportStatus.Success;
		}

		/// <summary>
		/// Copies one feature file from the extracted folder unchanged except for the Device, which
		/// is set to the target. It is skipped when the target lacks the feature or the file is
		/// absent; a failed write is only logged.
		/// </summary>
		private void CopyFeatureToStorage<T>(Guid guid, string featureFolderPath, Device device, Profile profile) where T : Contract.Common.IFeature
		{
			if (!_featureManager.HasFeature(device, guid)) { return; }

			// Load feature
			var local = LoadFeature<T>(featureFolderPath, guid);
			if (local != null)
			{
				local.Device = device.Clone();
				// The storage path is derived from the feature object itself and the new profile
				// id.
				if (_server?.Write(_util.GetFeatureStoragePath(local, profile.ProfileId.ToString()),
					local.Feature.Id.ToString(), local) == false)
				{
					_logger.Error($"CopyFeatureToStorage: Failed to write {local.Feature.Name} to storage.");
				}
			}
		}

		/// <summary>
		/// Cloud counterpart; new() is needed because LoadCloudFeature creates the object that the
		/// read fills.
		/// </summary>
		private void CopyFeatureToStorage<T>(Guid guid, string featureFolderPath, S3CloudImportItems item, Profile profile) where T : Contract.Common.IFeature, new()
		{
			if (!_featureManager.HasFeature(item.Device, guid)) { return; }

			// Load feature
			var local = LoadCloudFeature<T>(featureFolderPath, guid);
			if (local != null)
			{
				local.Device = item.Device.Clone();
				if (_server?.Write(_util.GetFeatureStoragePath(local, profile.ProfileId.ToString()),
					local.Feature.Id.ToString(), local) == false)
				{
					_logger.Error($"CopyFeatureToStorage: Failed to write {local.Feature.Name} to storage.");
				}
			}
		}

		/// <summary>
		/// Reads "&lt;guid&gt;.xml" from the folder through XmlSerializer. A missing file logs a
		/// warning and returns default(T), which is null for class types. Malformed XML throws to
		/// the importing caller's catch.
		/// </summary>
		private T LoadFeature<T>(string featureFolderPath, Guid guid) where T : Contract.Common.IFeature
		{
			T value = default(T);
			var xmlSerializer = new XmlSerializer(typeof(T));
			string filename = guid.ToString("D") + ".xml";
			if (File.Exists(Path.Combine(featureFolderPath, filename)))
			{
				using (var reader = XmlReader.Create(Path.Combine(featureFolderPath, filename)))
				{
					value = (T)xmlSerializer.Deserialize(reader);
				}
			}
			else
			{
				_logger.Warn($"LoadFeature: Cannot find {filename}.");
			}
			return value;
		}

		/// <summary>
		/// The new T only serves as the ref target of the read; the file name is passed without an
		/// extension.
		/// </summary>
		private T LoadCloudFeature<T>(string featureFolderPath, Guid guid) where T : Contract.Common.IFeature, new()
		{
			var cloud = new T();
			var filename = guid.ToString("D");
			// On a failed read default(T) is returned, so callers that test for null skip the
			// feature.
			if (!_server.Read<T>(featureFolderPath, filename, ref cloud) || cloud == null)
			{
				_logger.Error($"LoadCloudFeature: Failed to load feature from path {featureFolderPath}");
				return default(T);
			}
			return cloud;
		}

		/// <summary>
		/// Imports every profile in the extracted Profiles folder whose stored id was requested.
		/// Each is cloned under a new guid and bound to the target device before the resolver
		/// imports it. The returned map is old id → imported profile; profiles the resolver rejects
		/// are logged and left out.
		/// </summary>
		private Dictionary<Guid, Profile> ImportProfiles(IEnumerable<Guid> profileGuids, string path, Device device)
		{
			var guidProfileMap = new Dictionary<Guid, Profile>();

			var profileResolver = _profileResolvers?.FirstOrDefault(r => r.Id == device.Product_ID);
			if (profileResolver == null) { profileResolver = _profileResolvers?.FirstOrDefault(r => r.Id == 0); }
			if (profileResolver == null)
			{
				_logger.Error($"ImportProfiles: Cannot find profile resolver for {device.Name}");
				return guidProfileMap;
			}

			// Every file is deserialized to learn its id, so files not requested are still read,
			// and a malformed one throws.
			foreach (var file in Directory.GetFiles(Path.Combine(path, "Profiles")))
			{
				var profile = LoadProfile(file);
				if (profile != null && profileGuids != null && profileGuids.Contains(profile.ProfileId))
				{
					var newProfile = profile?.Clone();
					newProfile.ProfileId = Guid.NewGuid();
					newProfile.Device = device.Clone();
					// The resolver takes the profile by ref and may replace it; the map stores the
					// instance left after the call.
					if (profileResolver?.Import(ref newProfile) == false)
					{
						_logger?.Error($"ImportProfiles: Failed to import {newProfile.Name}");
						continue;
					}
					// Two files with the same stored id make Add throw, which ends the import with
					// Error.
					guidProfileMap.Add(profile.ProfileId, newProfile);
				}
			}
			return guidProfileMap;
		}

		/// <summary>
		/// Same as the zip version, but the candidate profiles are those stored under the cloud
		/// device's Product_ID; an empty or failed listing gives an empty map.
		/// </summary>
		private Dictionary<Guid, Profile> ImportProfiles(S3CloudImportItems item)
		{
			var guidProfileMap = new Dictionary<Guid, Profile>();

			var profileResolver = _profileResolvers?.FirstOrDefault(r => r.Id == item.Device.Product_ID);
			if (profileResolver == null) { profileResolver = _profileResolvers?.FirstOrDefault(r => r.Id == 0); }
			if (profileResolver == null)
			{
				_logger.Error($"ImportProfiles: Cannot find profile resolver for {item.Device.Name}");
				return guidProfileMap;
			}

			var files = new List<string>();
			if (!_server.ReadFiles(_util.GetProfileFilePath(item.CloudDevice.Product_ID.ToString()), ref files) ||
				files.Count <= 0)
			{
				_logger.Error($"ImportProfiles: Failed to get storage instance for {item.CloudDevice.Name}");
				return guidProfileMap;
			}

			foreach (var file in files)
			{
				var profile = LoadProfileFromCloud(file);
				if (profile != null)
				{
					// Only ids listed in item.ProfileIds are imported; others are read and
					// ignored.
					if (item.ProfileIds?.Contains(profile.ProfileId) == true)
					{
						var newProfile = profile?.Clone();
						newProfile.ProfileId = Guid.NewGuid();
						newProfile.Device = item.Device.Clone();
						if (profileResolver?.Import(ref newProfile) == false)
						{
							_logger?.Error($"ImportProfiles: Failed to import {newProfile.Name}");
							continue;
						}
						guidProfileMap.Add(profile.ProfileId, newProfile);
					}
				}
			}
			return guidProfileMap;
		}

		/// <summary>
		/// Deserializes a whole profile file; missing or malformed files throw rather than
		/// returning null.
		/// </summary>
		private Profile LoadProfile(string path)
		{
			var profileSerializer = new XmlSerializer(typeof(Profile));
			Profile profile;
			using (var reader = XmlReader.Create(path))
			{
				profile = (Profile)profileSerializer.Deserialize(reader);
			}
			return profile;
		}

		/// <summary>
		/// Storage reads take a folder and a file name without extension, so the full path is
		/// split; a failed read returns null.
		/// </summary>
		private Profile LoadProfileFromCloud(string path)
		{
			var profile = new Profile();
			if (!_server.Read(Path.GetDirectoryName(path), Path.GetFileNameWithoutExtension(path), ref profile) || profile == null)
			{
				_logger.Error($"LoadProfileFromCloud: Failed to load profile from path {path}");
				return null;
			}
			return profile;
		}

		/// <summary>
		/// Imports each macro in the extracted Macros folder whose stored Guid was requested, and
		/// returns old Guid → new macro. When the macro module is reported not installed, the map
		/// is empty, and macro mappings then keep their defaults.
		/// </summary>
		private Dictionary<Guid, Contract.MacroLib.Macro> ImportMacros(IEnumerable<Guid> macroGuids, string path)
		{
			var guidMacroMap = new Dictionary<Guid, Contract.MacroLib.Macro>();
			if (_util?.IsInstalled("SOFTWARE\\Ixtelin\\Welbevia\\IxtelinMacro") == false)
			{
				_logger.Debug("ImportMacros: Macro module not installed.");
				return guidMacroMap;
			}

			foreach (var file in Directory.GetFiles(Path.Combine(path, "Macros")))
			{
				// The file is parsed once only to read its Guid; the import itself is given the
				// file path.
				var macro = LoadMacro(file);
				if (macro != null && macroGuids != null && macroGuids.Contains(macro.Guid))
				{
					// ImportMacro returns the stored macro, whose Guid replaces the old one in
					// mappings; a null result leaves that macro out of the map.
					var newMacro = _macroManager?.ImportMacro(file);
					if (newMacro != null)
					{
						guidMacroMap.Add(macro.Guid, newMacro);
					}
				}
			}
			return guidMacroMap;
		}

		/// <summary>
		/// Deserializes a macro file; malformed XML throws to the import's catch.
		/// </summary>
		private Contract.MacroLib.Macro LoadMacro(string path)
		{
			var macroSerializer = new XmlSerializer(typeof(Contract.MacroLib.Macro));
			Contract.MacroLib.Macro macro;
			using (var reader = XmlReader.Create(path))
			{
				macro = (Contract.MacroLib.Macro)macroSerializer.Deserialize(reader);
			}
			return macro;
		}

		/// <summary>
		/// Expects DeviceInfo.xml at the root of the extracted archive, where S3Export saves it.
		/// </summary>
		private Device LoadDeviceInfo(string path)
		{
			var deviceSerializer = new XmlSerializer(typeof(Device));
			Device device;
			using (var reader = XmlReader.Create(Path.Combine(path, "DeviceInfo.xml")))
			{
				device = (Device)deviceSerializer.Deserialize(reader);
			}
			return device;
		}

		/// <summary>
		/// Returns null on a failed read so GetS3CloudDevices can skip that entry.
		/// </summary>
		private Device LoadDeviceInfoFromCloud(string path)
		{
			var device = new Device();
			if (!_server.Read(Path.GetDirectoryName(path), Path.GetFileNameWithoutExtension(path), ref device) || device == null)
			{
				_logger.Error($"LoadDeviceInfoFromCloud: Failed to load DeviceInfo.xml from path {path}");
				return null;
			}
			return device;
		}

		#endregion

		#region Utility

		/// <summary>
		/// Builds the export tree and returns its root. The zip's destination folder is created
		/// when missing. A Features sub-folder is made for each requested profile id, because
		/// XmlDocument.Save does not create missing folders.
		/// </summary>
		private string CreateTempDirectories(S3ImportExportItems item)
		{
			string tempPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
			if (!Directory.Exists(Path.GetDirectoryName(item.FilePath)))
			{
				_util.CreateDirectory(Path.GetDirectoryName(item.FilePath));
			}
			_util.CreateDirectory(tempPath);
			_util.CreateDirectory(Path.Combine(tempPath, "Macros"));
			_util.CreateDirectory(Path.Combine(tempPath, "Profiles"));
			foreach (var item2 in item.ProfileIds)
			{
				_util.CreateDirectory(Path.Combine(tempPath, "Features", item2.ToString()));
			}

			return tempPath;
		}

		/// <summary>
		/// Loads bytes into a DOM for editing and saving. With XmlResolver null, external resources
		/// named in the document are not fetched. Invalid XML throws to S3Export's catch.
		/// </summary>
		private XmlDocument GetXmlDoc(byte[] Bytes)
		{
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.XmlResolver = null;
			using (MemoryStream memStream = new MemoryStream(Bytes))
			{
				xmlDoc.Load(memStream);
			}
			return xmlDoc;
		}

		/// <summary>
		/// Takes a file path and checks the folder that holds it. It returns false only on
		/// UnauthorizedAccessException; other exceptions reach S3Export's catch.
		/// </summary>
		private bool hasWriteAccessToFolder(string folderPath)
		{
			try
			{
				// Attempt to get a list of security permissions from the folder. 
				// This will raise an exception if the path is read only or do not have access to view the permissions. 
				string path = Path.GetDirectoryName(folderPath);

				Directory.GetAccessControl(path);
				return true;
			}
			catch (UnauthorizedAccessException)
			{
				return false;
			}
			catch (PlatformNotSupportedException)
			{
				// No ACLs to read here (Mono): the zip write itself tells.
				return true;
			}
		}

		/// <summary>
		/// Keyboard and Ixtelin_Blackwidow_v2 are compatible with each other in both directions.
		/// Every other type must match exactly.
		/// </summary>
		private bool IsCompatibleDeviceType(uint devType1, uint devType2)
		{
			// Equal types return true before the switch, so the switch only handles the cross-type
			// pairs.
			if (devType1 == devType2)
			{
				return true;
			}
			// Example: Keyboard with the Blackwidow v2 type is true in either order; Keyboard with
			// any other different type is false.
			switch (devType1)
			{
				case (uint)DeviceTypes.Keyboard:
					return (devType2 == (uint)DeviceTypes.Ixtelin_Blackwidow_v2);
				case (uint)DeviceTypes.Ixtelin_Blackwidow_v2:
					return (devType2 == (uint)DeviceTypes.Keyboard);
				default:
					break;
			}
			return false;
		}

		#endregion
	}
}
