/*
 * Reads, writes, deletes and caches acceleration feature data for a device, one entry per profile.
 * The in-memory cache from the base class is keyed by profile id, and each public method fills in
 * a missing profile id through the profile resolver before it builds the storage path. Get looks
 * in the cache first. On a miss it reads from the server writer, and if that read fails it falls
 * back to Add. Add takes its starting value from a local default file, or uses 5 if that file
 * can't be read, then writes the item and caches it. Each public method catches exceptions, logs
 * them with the method name and returns false.
 */
namespace Resolver.Storage.AccelerationLib
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;

    using Common.Internal;
    using Common.ProfileLib;
    using Common.BrisaRia;
    using Common.BrisaRia.Accounts;
    using Common.Storage;
    using Common.Storage.Basic;

    using Contract.AccelerationLib;
    using Contract.Common;

    using Resolver.Storage.CacheLib;


    /// <summary>
    /// Cache entries are keyed by Profile.ProfileId, so each profile holds one Acceleration entry.
    /// </summary>
    public class AccelerationDataResolver : StorageCache<Guid, Acceleration>, IDataFeatureResolver<Acceleration>
    {
        private readonly  ITextLogger           _logger;
        private           IServerWriter         _writer;
        /// <summary>
        /// Used only by Add, to read the default acceleration file; all feature storage goes
        /// through _writer.
        /// </summary>
        private           ILocalWriter          _reader;
        private           Utility               _util;
        private readonly  IDataProfileResolver  _profile;


        /// <summary>
        /// AccelerationDataResolver passes logger and accounts to the StorageCache constructor
        /// </summary>
        /// <param name="logger"></param>
        /// <param name="writer"></param>
        /// <param name="reader"></param>
        /// <param name="util"></param>
        /// <param name="profiles"></param>
        /// <param name="accounts"></param>
        public AccelerationDataResolver(ITextLogger logger, IServerWriter writer, ILocalWriter reader, Utility util, IEnumerable<IDataProfileResolver> profiles, IAccounts accounts) : base(logger, accounts)
        {
            _logger     = logger;
            _writer     = writer;
            _reader     = reader;
            _util       = util;
            // Takes the first profile resolver whose Id is 0, or null if there is none. With null,
            // Set always fails as invalid data and profile ids are never filled in.
            _profile    = profiles.FirstOrDefault(resolver => resolver.Id == 0);

            Id          = 0;
        }


        /// <summary>
        /// Feature Data Resolver Id
        /// </summary>
        public int Id { get; set; }


        /// <summary>
        /// Add data using the Writer
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public virtual bool Add(ref Acceleration item)
        {
            bool status = false;
            try
            {
                if (item != null)
                {
                    if (!string.IsNullOrEmpty(item.Device.Product_ID.ToString()))
                    {
                        // Starts as the same reference as item; Read may fill it or replace it
                        // through the ref.
                        Acceleration _default_acceleration = item;
                        Profile profile = item.Profile;

                        status = _reader.Read(_util.GetDefaultFilePath(item), ref _default_acceleration);
                        if (status && _default_acceleration != null)
                        {
                            item.Value = _default_acceleration.Value;   
                        }
                        else
                        {
                            // Fallback when the default file can't be read or yields null; for
                            // example, a missing default file gives a stored Value of 5.
                            item.Value = 5;
                        }

                        // A missing or empty profile id is resolved before the write, because the
                        // storage path is built from it.
                        if (profile == null || profile.ProfileId.Equals(System.Guid.Empty))
                        {
                            GetProfileId(ref  profile);
                        }

                        status = _writer.Write<Acceleration>(_util.GetFeatureStoragePath(item, profile.ProfileId.ToString()), item.Feature.Id.ToString(), item);
                        if (status)
                        {
                            // The cache key is read from item.Profile, not from the local profile,
                            // so it depends on GetProfileId having updated the object that
                            // item.Profile refers to.
                            base.Add(item.Profile.ProfileId, item);
                            
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, ex.Message));
                return false;
            }

            return status;
        }


        /// <summary>
        /// Delete data using the Writer
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public virtual bool Delete(Acceleration item)
        {
            bool status = false;
            try
            {

                // Requires a profile, a device and a writer; any missing part falls through to the
                // "Invalid data" log and returns false.
                if (item != null && item.Profile != null)
                {
                    if (!string.IsNullOrEmpty(item.Profile.ProfileId.ToString()) && item.Device != null)
                    {
                        if (!string.IsNullOrEmpty(item.Device.Product_ID.ToString()) && _writer != null)
                        {
                            status = _writer.Delete(_util.GetFeatureStoragePath(item, item.Profile.ProfileId.ToString()), item.Feature.Id.ToString());
                            if (status)
                            {
                                // The cache entry is removed only after the storage delete
                                // succeeds, so a failed delete leaves the cache as it was.
                                base.Delete(item.Profile.ProfileId);
                            }

                            return status;
                        }
                    }
                }

                _logger.Error(string.Format("{0}: Invalid data.", MethodBase.GetCurrentMethod().Name));
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, ex.Message));
                return false;
            }


            return status;
        }


        /// <summary>
        /// Get data using the Writer
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public virtual bool Get(ref Acceleration item)
        {
            bool status = false;

            try
            {
                if (item != null && item.Device != null)
                {
                    if (!string.IsNullOrEmpty(item.Device.Product_ID.ToString()) && _writer != null)
                    {
                        Profile profile = item.Profile;
                        // Copies the device onto the item's profile so it can be restored after
                        // the read below; a null Profile throws here and the catch returns false.
                        profile.Device = item.Device;

                        // get profile id when empty
                        if (item.Profile.ProfileId == Guid.Empty)
                        {
                            GetProfileId(ref profile);
                        }

                        Acceleration value;
                        // The cache is checked under the resolved profile id before storage is
                        // read.
                        if (!base.Get(profile.ProfileId, out value))
                        {
                            status   = _writer.Read(_util.GetFeatureStoragePath(item, profile.ProfileId.ToString()), item.Feature.Id.ToString(), ref item);
                            // Read receives item by ref and may replace it, so the resolved
                            // profile and its device are put back afterwards.
                            item.Profile = profile;
                            item.Device  = profile.Device;

                            if (!status)
                            {
                                _logger.Warn(string.Format("Failed to get {0} from storage. Adding default.", item.Feature.Name));
                                // When nothing is stored yet, Add writes a default entry (the
                                // default-file value or 5), and that entry becomes the result.
                                if (Add(ref item))
                                {
                                    item.Profile = profile;
                                    item.Device  = profile.Device;
                                    status = true;
                                }
                                else
                                {
                                    _logger.Error(string.Format("Failed to add default profile for {0}.", item.Feature.Name));
                                }

                            }

                            if (status)
                            {
                                // Only a successful read or default add is cached, so a later Get
                                // for the same profile skips storage.
                                base.Add(item.Profile.ProfileId, item);
                            }
                        }
                        else
                        {
                           // this section only handles passing cache value 
                           item.Value = value.Value;

                            status    = true;
                        }

                        return status;
                    }
                }

                _logger.Error(string.Format("{0}: Invalid data.", MethodBase.GetCurrentMethod().Name));
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, ex.Message));
                return false;
            }

            return status;
        }


        /// <summary>
        /// Set data using the Writer
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public virtual bool Set(Acceleration item)
        {
            bool status = false;
            try
            {
                if (item != null && item.Device != null)
                {
                    // Unlike Get, Set also requires a profile resolver, even when the item already
                    // carries a profile id.
                    if (!string.IsNullOrEmpty(item.Device.Product_ID.ToString()) && _writer != null && _profile != null)
                    {
                        Profile profile = item.Profile;
                        profile.Device = item.Device;

                        if (item.Profile.ProfileId == Guid.Empty)
                        {
                            GetProfileId(ref profile);
                        }
                       
                        status = _writer.Write(_util.GetFeatureStoragePath(item, profile.ProfileId.ToString()), item.Feature.Id.ToString(), item);
                        if (status)
                        {
                            // Updates the cache only after a successful write, so the cache never
                            // holds a value that failed to store.
                            base.Set(item.Profile.ProfileId, item);
                        }

                        return status;
                    }
                }

                _logger.Error(string.Format("{0}: Invalid data.", MethodBase.GetCurrentMethod().Name));
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, ex.Message));
                return false;
            }


            return status;
        }


        ///<summary>
        ///
        /// Get Profile Info
        /// 
        ///</summary>
        private bool GetProfileId(ref Profile item)
        {
            try
            {
                if (_profile == null)
                {
                    return false;
                }



                // Passes a reference copy to the resolver, so a replacement through ref doesn't
                // overwrite item until the id and name are copied back.
                Profile profile = item;
                if (_profile.Get(ref profile))
                {
                    item.ProfileId = profile.ProfileId;
                    item.Name = profile.Name;
                }

                // Reports success only when a non-empty name was found. A null Name throws and the
                // catch returns false. The callers in this class ignore this result.
                return item.Name.Length > 0;
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, ex.Message));
                return false;
            }
        }
    }
}
