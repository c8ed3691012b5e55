/*
 * Keeps one in-memory UISettings object and edits its Settings list by Property name, with every
 * read and write inside one lock. Add appends entries whose Property is not yet stored, Delete
 * removes stored entries matching incoming ones, Set replaces matching stored entries in place,
 * and Get assigns the stored list to the caller's object. Add, Delete and Set return true when at
 * least one entry changed, so a partly applied request still counts as success. Each method logs
 * any exception and returns false.
 */
using Common.Internal;
using Common.Storage;
using Common.Storage.Basic;
using Contract.UISettingsLib;
using System;
namespace Resolver.Storage.UISettingsLib
{
    public class UISettingsDataResolver : IDataFeatureResolver<UISettings>
    {
        protected readonly ITextLogger _logger;
        protected IServerWriter _writer;
        protected ILocalWriter _reader;
        protected Utility _util;
        private UISettings _item;

        /// <summary>
        /// Shared lock object for all four operations, so concurrent calls on this instance see a
        /// consistent Settings list.
        /// </summary>
        private object LockSettings = new object();

        public UISettingsDataResolver(ITextLogger logger, IServerWriter writer, ILocalWriter reader, Utility util)
        {
            _logger = logger;
            _writer = writer;
            _reader = reader;
            _util = util;
            _item = new UISettings();
            Id = 0;
        }

        public int Id { get; set; }

        public virtual bool Add(ref UISettings item)
        {
            bool ret = false;
            try
            {
                lock (LockSettings)
                {
                    // A null item throws here, and the catch below turns that into a logged false.
                    foreach (var setting in item.Settings)
                    {
                        // Duplicates inside the incoming list are caught too: with incoming A, A
                        // and nothing stored, the first A is added and the second is logged as
                        // existing.
                        if (_item.Settings.Exists(e => e.Property == setting.Property))
                            _logger.Error("{0} already exists!", setting.Property);
                        else
                        {
                            _item.Settings.Add(setting);
                            ret = true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Logs the current method's name via reflection, followed by the exception
                // message.
                _logger.Error(String.Format("{0}: {1}", System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message));
                return false;
            }
            return ret;
        }

        public virtual bool Delete(UISettings item)
        {
            bool ret = false;
            try
            {
                if (item is null || _item is null)
                    return false;
                lock (LockSettings)
                {
                    foreach (var setting in item.Settings)
                    {
                        // Missing properties are logged and skipped, so other entries in the same
                        // request are still removed.
                        if (!_item.Settings.Exists(i => i.Property == setting.Property))
                        {
                            _logger.Error("{0} doest not exists!", setting.Property);
                            continue;
                        }
                        // RemoveAll drops every stored entry with this Property, not just the
                        // first.
                        if (_item.Settings.RemoveAll(i => i.Property == setting.Property) > 0)
                            ret = true;
                    }
                }
            }
            catch (Exception e)
            {
                _logger.Error(String.Format("{0}: {1}", System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message));
                return false;
            }
            return ret;
        }

        public virtual bool Get(ref UISettings item)
        {
            bool ret = false;
            try
            {
                lock (LockSettings)
                {
                    if (_item != null)
                        item.Settings = _item.Settings;
                }
                // The result reflects only whether item is non-null, so it is true even when
                // nothing was copied because _item was null.
                ret = item != null;
            }
            catch (Exception e)
            {
                _logger.Error(String.Format("{0}: {1}", System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message));
                return false;
            }
            return ret;
        }

        public virtual bool Set(UISettings item)
        {
            bool isSuccess = false;
            try
            {
                if (item is null || _item is null)
                    return false;
                lock (LockSettings)
                {
                    foreach (var setting in item.Settings)
                    {
                        // Only the first stored entry with this Property is replaced; unknown
                        // properties are logged and never added.
                        var index = _item.Settings.FindIndex(i => i.Property == setting.Property);
                        if (index >= 0)
                        {
                            _item.Settings[index] = setting;
                            isSuccess = true;
                        }
                        else
                            _logger.Error("{0} doest not exists!", setting.Property);
                    }
                }
            }
            catch (Exception e)
            {
                _logger.Error(String.Format("{0}: {1}", System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message));
                return false;
            }
            return isSuccess;
        }
    }
}
