using Common.Storage;
using System;
using System.Reflection;

namespace Resolver.Storage.DefaultMappingsLib
{
    /// <summary>
    /// IResolver of type Contract.DefaultMappingsLib.DefaultMappings.
    /// </summary>
    public class DefaultMappingsResolver : Resolver.Storage.CacheLib.StorageCache<long, Contract.DefaultMappingsLib.DefaultMappings>, Common.Internal.IDataFeatureResolver<Contract.DefaultMappingsLib.DefaultMappings>
    {
        /// <summary>
        /// The logger
        /// </summary>
        protected readonly Common.Internal.ITextLogger _logger;
        /// <summary>
        /// The writer
        /// </summary>
        protected IServerWriter _writer;
        /// <summary>
        /// The reader
        /// </summary>
        protected Common.Storage.Basic.ILocalWriter _reader;
        /// <summary>
        /// The utility
        /// </summary>
        protected Utility _util;
        /// <summary>
        /// Initializes a new instance of the <see cref="DefaultMappingsResolver"/> class.
        /// </summary>
        /// <param name="logger">The logger.</param>
        /// <param name="reader">The reader.</param>
        /// <param name="util">The utility.</param>
        /// <param name="writer">The writer.</param>
        public DefaultMappingsResolver(
            Common.Internal.ITextLogger logger,
            IServerWriter writer,
            Common.Storage.Basic.ILocalWriter reader,
            Utility util) : base(logger)
        {
            this._logger = logger;
            this._writer = writer;
            this._reader = reader;
            this._util = util;
            // Id always starts at zero; nothing in this class changes it.
            Id = 0;
        }

        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        public int Id { get; set; }

        /// <summary>
        /// Add Mapping configuration
        /// </summary>
        /// <param name="item">The default mappings.</param>
        public virtual bool Add(ref Contract.DefaultMappingsLib.DefaultMappings item)
        {
            // Factory defaults are read-only, so adding always fails.
            return false;
        }

        /// <summary>
        /// Delete Default Mapping
        /// </summary>
        /// <param name="item">The default mappings.</param>
        public virtual bool Delete(Contract.DefaultMappingsLib.DefaultMappings item)
        {
            // Factory defaults cannot be removed, so deleting always fails.
            return false;
        }

        /// <summary>
        /// Get Default Mapping
        /// </summary>
        /// <param name="item">The default mappings.</param>
        public virtual bool Get(ref Contract.DefaultMappingsLib.DefaultMappings item)
        {
            bool result = false;
            try
            {
                Contract.DefaultMappingsLib.DefaultMappings cachedItem;
                // item.Device is dereferenced here before the null checks below, so a null item or
                // device throws and lands in the catch, which returns false.
                if (Get(item.Device.Handle, out cachedItem))
                {
                    // The list is cleared before copying so the caller's existing entries are
                    // replaced, not appended to.
                    item.MappingList.Clear();
                    item.MappingList.AddRange(cachedItem.MappingList);
                    result = true;
                }
                else if (item != null && item.Device != null)
                {
                    // Product_ID is converted with ToString, so the read is attempted whenever
                    // that string is not empty.
                    if (!string.IsNullOrEmpty(item.Device.Product_ID.ToString()))
                    {

                        // Read takes the item by reference and may replace or fill it; the copy
                        // keeps the caller's variable separate.
                        Contract.DefaultMappingsLib.DefaultMappings deviceconfig = item;

                        result = _reader.Read<Contract.DefaultMappingsLib.DefaultMappings>(_util.GetDefaultFilePath<Contract.DefaultMappingsLib.DefaultMappings>(item), ref deviceconfig);
                        // An empty list from the file counts as not found for caching, but result
                        // can still be true.
                        if(result)
                            if (deviceconfig != null && deviceconfig.MappingList.Count > 0)
                            {
                                item.MappingList.Clear();
                                item.MappingList.AddRange(deviceconfig.MappingList);

                                // Add read back config in the cache
                                Add(item.Device.Handle, deviceconfig);
                            }    
                    }
                }
            }
            catch (Exception ex)
            {
                // Every failure, including a failed file read that throws, is logged with the
                // method name and reported as false.
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, ex.Message));
                return false;
            }

            return result;
        }

        /// <summary>
        /// Set Default Mapping.
        /// </summary>
        /// <param name="item">The default mappings.</param>
        public virtual bool Set(Contract.DefaultMappingsLib.DefaultMappings item)
        {
            // Saving defaults is refused, so setting always fails.
            return false;
        }     
    }
}
