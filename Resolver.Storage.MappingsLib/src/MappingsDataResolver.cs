using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using Common.Internal;
using Common.MappingsLib;
using Common.ProfileLib;
using Common.BrisaRia.Accounts;
using Common.Storage;
using CL = Common.Storage.Basic;
using Contract.Common;
using Contract.MappingsLib;
using Contract.MappingStateLib;
using Resolver.Storage.CacheLib;

namespace Resolver.Storage.MappingsLib
{
	/// <summary>
	/// Keeps one Mappings entry per profile id in the cache, mirrored to the server writer under a
	/// path built from the item and profile id and keyed by feature id.
	/// </summary>
	public class MappingsDataResolver : StorageCache<Guid, Mappings>, IDataMappingsResolver
	{
		protected readonly ITextLogger _logger;
		protected IServerWriter _writer;
		protected CL.ILocalWriter _reader;
		protected Utility _util;
		protected readonly IDataProfileResolver _profile;
		/// <summary>
		/// Constructor.
		/// <param name="logger">ILogger implementation</param>
		/// <param name="writer">IServerWriter implementation</param>
		/// <param name="reader">ILocalWriter implementation</param>
		/// <param name="util">StorageUtility implementation</param>
		/// <param name="profiles">Resolver implementation</param>
		/// </summary>
		public MappingsDataResolver(ITextLogger logger, IServerWriter writer, CL.ILocalWriter reader, Utility util, IEnumerable<IDataProfileResolver> profiles, IAccounts accounts)
			: base(logger, accounts)
		{
			_logger = logger;
			_writer = writer;
			_reader = reader;
			_util = util;
			_cache = new ConcurrentDictionary<Guid, Mappings>();
			// Only the profile resolver with Id 0 is used; when none is registered this stays
			// null, GetProfileId then returns false, and Set never writes.
			_profile = profiles.FirstOrDefault(resolver => resolver.Id == 0);
			Id = 0;
		}

		/// <summary>
		/// Resolver identifier.
		/// </summary>
		public int Id { get; set; }

		/// <summary>
		/// Add an item to the database.
		/// <param name="item">Object to add to database.</param>
		/// </summary> 
		public virtual bool Add(ref Mappings item)
		{
			bool retVal = false;
			try
			{
				if (item != null && item.Device != null)
				{
					// Product_ID is converted to text, so this check passes for any non-null
					// value.
					if (!string.IsNullOrEmpty(item.Device.Product_ID.ToString()))
					{
						//import from json file if existing
						var iteminfile = item;
						Profile p = item.Profile;
						// The default mapping file is read into a copy; its list replaces the
						// caller's only when it is non-empty, otherwise the caller's own mappings
						// are stored.
						retVal = _reader.Read(_util.GetDefaultFilePath(item), ref iteminfile);
						if (retVal && iteminfile != null && iteminfile.MappingList.Count > 0)
						{
							item.MappingList.Clear();
							item.MappingList.AddRange(iteminfile.MappingList);
							retVal = true;
						}
						if (p == null || p.ProfileId.Equals(System.Guid.Empty))
						{
							// Resolves the profile when the item has none or an empty id, so the
							// storage path is never built from an empty profile.
							GetProfileId(ref p);
						}
						retVal = _writer.Write(_util.GetFeatureStoragePath(item, p.ProfileId.ToString()), item.Feature.Id.ToString(), item);
						if (retVal)
						{
							// The cache is keyed by item.Profile, which may differ from the
							// resolved local p.
							Add(item.Profile.ProfileId, item);
						}
					}
				}
				else
				{
					_logger.Error($"{MethodBase.GetCurrentMethod().Name}: Invalid data.");
				}
			}
			catch (Exception e)
			{
				_logger.Error($"{MethodBase.GetCurrentMethod().Name}: {e.Message}");
				return false;
			}
			return retVal;
		}

		/// <summary>
		/// Deletes all profile specific configuration data from storage.
		/// </summary>
		/// <param name="item">Object to delete from database.</param>
		public virtual bool Delete(Mappings item)
		{
			bool result = false;
			try
			{
				if (item != null && item.Profile != null)
				{
					if (!string.IsNullOrEmpty(item.Profile.ProfileId.ToString()) && item.Device != null)
					{
						if (!string.IsNullOrEmpty(item.Device.Product_ID.ToString()) && _writer != null)
						{
							// The cache entry is dropped only after the stored data was deleted,
							// so a failed delete leaves the cache and storage in agreement.
							result = _writer.Delete(_util.GetFeatureStoragePath(item, item.Profile.ProfileId.ToString()), item.Feature.Id.ToString());
							if (result)
							{
								Delete(item.Profile.ProfileId);
							}
						}
						else
						{
							_logger.Error($"{MethodBase.GetCurrentMethod().Name}: Invalid data.");
						}
					}
					else
					{
						_logger.Error($"{MethodBase.GetCurrentMethod().Name}: Invalid data.");
					}
				}
				else
				{
					_logger.Error($"{MethodBase.GetCurrentMethod().Name}: Invalid data.");
				}
			}
			catch (Exception e)
			{
				_logger.Error($"{MethodBase.GetCurrentMethod().Name}: {e.Message}");
				return false;
			}
			return result;
		}

		/// <summary>
		/// Returns data from storage.
		/// <param name="item">Object containing status returned from device.</param>
		/// </summary>
		public virtual bool Get(ref Mappings item)
		{
			bool result = false;
			try
			{
				if (item != null && item.Device != null)
				{
					if (!string.IsNullOrEmpty(item.Device.Product_ID.ToString()) && _writer != null)
					{
						Profile p = item.Profile;
						// Assigning the device to the profile writes through to item.Profile,
						// since p is the same reference.
						p.Device = item.Device;
						if (item.Profile.ProfileId == Guid.Empty)
						{
							GetProfileId(ref p);
						}
						Mappings mapping;
						// A cache hit copies only the mapping list; profile and device on the item
						// stay as passed.
						if (Get(p.ProfileId, out mapping))
						{
							item.MappingList.Clear();
							item.MappingList.AddRange(mapping.MappingList);
							result = true;
						}
						else
						{
							result = _writer.Read(_util.GetFeatureStoragePath(item, p.ProfileId.ToString()),
												 item.Feature.Id.ToString(), ref item);
							//restore profile info (which will be overridden if the get failed and we're using builtin as fallback
							item.Profile = p;
							item.Device = p.Device;
							if (!result)
							{
								_logger.Warn($"Failed to get {item.Feature.Name} from storage. Adding default.");
								// On a miss the defaults are written through Add, which itself
								// caches the item on success.
								if (Add(ref item))
								{
									//restore profile info
									item.Profile = p;
									item.Device = p.Device;
									result = true;
								}
								else
								{
									_logger.Error($"Failed to add default profile for {item.Feature.Name}.");
								}
							}

							if (result)
							{
								Add(item.Profile.ProfileId, item);
							}
						}
					}
				}
				else
				{
					_logger.Error($"{MethodBase.GetCurrentMethod().Name}: Invalid data.");
				}
			}
			catch (Exception e)
			{
				_logger.Error($"{MethodBase.GetCurrentMethod().Name}: {e.Message}");
				return false;
			}
			return result;
		}

		/// <summary>
		/// Gets the item from storage regardless of whether it's in the cache or in it's default state.
		/// </summary>
		/// <param name="item">Object containing status returned from device.</param>
		public virtual bool GetNoDefault(ref Mappings item)
		{
			bool result = false;
			try
			{
				// Unlike Get, this never consults the cache and never creates defaults, so a false
				// result means nothing was stored.
				if (item != null && item.Device != null)
				{
					if (!string.IsNullOrEmpty(item.Device.Product_ID.ToString()) && _writer != null)
					{
						Profile p = item.Profile;
						p.Device = item.Device;
						if (item.Profile.ProfileId == Guid.Empty)
						{
							GetProfileId(ref p);
						}
						result = _writer.Read(_util.GetFeatureStoragePath(item, p.ProfileId.ToString()),
											 item.Feature.Id.ToString(), ref item);
						//restore profile info (which will be overridden if the get failed and we're using builtin as fallback
						item.Profile = p;
						item.Device = p.Device;
					}
				}
				else
				{
					_logger.Error($"{MethodBase.GetCurrentMethod().Name}: Invalid data.");
				}
			}
			catch (Exception e)
			{
				_logger.Error($"{MethodBase.GetCurrentMethod().Name}: {e.Message}");
				return false;
			}
			return result;
		}

		/// <summary>
		/// Sets data to storage.
		/// <param name="item">Object to write to storage.</param>
		/// </summary>
		public virtual bool Set(Mappings item)
		{
			var result = false;
			try
			{
				if (item != null && item.Device != null)
				{
					if (!string.IsNullOrEmpty(item.Device.Product_ID.ToString()) && _writer != null && _profile != null)
					{
						Profile p = item.Profile;
						p.Device = item.Device;
						// A non-empty profile id is taken as valid; otherwise success depends on
						// GetProfileId finding a named profile.
						result = !item.Profile.ProfileId.Equals(Guid.Empty);
						if (!result)
						{
							result = GetProfileId(ref p);
						}
						if (result)
						{
							//find SP alt key and create mapping for it if required
							var count = item.MappingList.Count;
							// Only a lone key mapping is mirrored; lists with more entries are
							// stored as given.
							if (count.Equals(1))
							{
								var m = item.MappingList[0];
								if (m.InputType.Equals(InputType.KeyInput) && m.KeyInput != null)
								{
									// HID usage page 7 is the keyboard page; 0x31 and 0x32 are the
									// two alternate keys, and the clone gets the other one so both
									// carry the same action.
									if (m.KeyInput.HID_Page.Equals(7)) //  keyboard page
									{
										//replicate mapping for the other SP key
										if (m.KeyInput.HID_Id.Equals(0x31) || m.KeyInput.HID_Id.Equals(0x32)) /* keyboard [\] and ~ # */
										{
											var alt = m.Clone();
											if (alt.KeyInput.HID_Id.Equals(0x31))
											{
												alt.KeyInput.HID_Id = 0x32;
											}
											else
											{
												alt.KeyInput.HID_Id = 0x31;
											}
											item.MappingList.Add(alt);
										}
									}

								}
							}

							// cMapping and item start as the same reference; GetNoDefault reads
							// stored data into it, so merging below works on the stored list.
							var cMapping = item;
							if (GetNoDefault(ref cMapping))
							{
								//the file exists, update it with the new mapping

								foreach (var m in item.MappingList.ToArray())
								{
									var i = cMapping.MappingList.FindIndex(x => x.IsSameKey(m));
									if (i >= 0)
									{
										cMapping.MappingList[i] = m;
									}
									else
									{
										cMapping.MappingList.Add(m);
									}
								}
								result = _writer.Write(_util.GetFeatureStoragePath(cMapping, p.ProfileId.ToString()), cMapping.Feature.Id.ToString(), cMapping);
								if (result)
								{
									Set(item.Profile.ProfileId, cMapping);
								}
							}
							else
							{
								//the file does not exist write the current mapping to it
								result = _writer.Write(_util.GetFeatureStoragePath(item, p.ProfileId.ToString()), item.Feature.Id.ToString(), item);
								if (result)
								{
									Set(item.Profile.ProfileId, item);
								}
							}
						}
					}
				}
				else
				{
					_logger.Error($"{MethodBase.GetCurrentMethod().Name}: Invalid data.");
				}
			}
			catch (Exception e)
			{
				_logger.Error($"{MethodBase.GetCurrentMethod().Name}: {e.Message}");
				return false;
			}
			return result;
		}

		/// <summary>
		/// Fills ProfileId and Name from the profile resolver; returns true only when the profile
		/// ends up with a non-empty name.
		/// </summary>
		private bool GetProfileId(ref Profile item)
		{
			try
			{
				if (_profile == null)
				{
					return false;
				}

				var p = item;
				if (_profile.Get(ref p))
				{
					item.ProfileId = p.ProfileId;
					item.Name = p.Name;
				}

				// A null Name here throws and is logged, giving false.
				return item.Name.Length > 0;
			}
			catch (Exception e)
			{                
                _logger.Error($"{MethodBase.GetCurrentMethod().Name}: {e.Message}");
				return false;
			}
		}

		/// <summary>
		/// Sets data to storage.
		/// <param name="item">Object to write to storage.</param>
		/// </summary>
		public virtual bool Set(MappingState item)
		{
			// MappingState items are not stored; this always reports failure.
			var result = false;
			return result;
		}
	}
}
