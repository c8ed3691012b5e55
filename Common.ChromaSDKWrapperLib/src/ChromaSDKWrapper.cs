/*
 * Exposes Chroma SDK application data and Synapse lighting state to the rest of the program.
 * Native code calls back through a Cdecl delegate, and the callback refreshes the application
 * list, raises the pre-update, update and app-changed events in that order, then logs the lighting
 * state. Lighting queries combine a login check, a feature-manager check on each device's product
 * id, and the set of active device types. The SDK and device queries return null until the
 * volatile init flag is set, while the lighting queries report enabled. A SimpleInjector package
 * registers one singleton instance under both manager interfaces.
 */
using Contract.Common;
using SimpleInjector.Packaging;
using Common.ChromaSDKLib;
using Common.Configurator;
using Common.Internal;
using Common.BrisaRia.Accounts;
using Contract.ChromaSDKLib;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Common.ChromaSDKWrapperLib
{
    public partial class ChromaSDKWrapper : IChromaSDKManager, IChromaLightingManager, IDisposable
    {
        /// <summary>
        /// Cdecl matches the calling convention native code uses when it invokes a function pointer
        /// made from this delegate.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int ChromaSDKDelegate(uint Type, void* pData);

        private ChromaSDKAppChanged _onChromaSDKAppChanged;

        private ITextLogger _logger;
        private IFeatureManager _featureManager;
        private IConfiguratorManager _configManager;
        private IAccounts _accounts;
        private ChromaSDK _chromaSDK;
        /// <summary>
        /// Volatile makes each read see the latest written value, so a thread running the callback
        /// or a query does not act on a stale cached flag.
        /// </summary>
        private volatile bool _bInit;
        private IntPtr _module;
        /// <summary>
        /// A delegate referenced from a field stays reachable as long as this object does, which
        /// keeps any function pointer made from it valid.
        /// </summary>
        private ChromaSDKDelegate _managedCB;
        /// <summary>
        /// Device types, stored as ints. A featured device whose type is in this set makes the
        /// lighting queries report Synapse lighting as disabled.
        /// </summary>
        private HashSet<int> _activeDevice;
        private IEnumerable<IDeviceInstance> _deviceInstances;
        private unsafe char* STR_DLLNAME;
        private unsafe char* STR_ENABLE_DLLNAME;
        private unsafe sbyte* STR_INIT;
        private unsafe sbyte* STR_UNINIT;
        private unsafe sbyte* STR_GETNUMAPPS;
        private unsafe sbyte* STR_GETAPP;
        private unsafe sbyte* STR_SETAPPLIST;
        private unsafe sbyte* STR_ISENABLED;
        private unsafe sbyte* STR_ENABLE;
        private unsafe sbyte* STR_GETAPPPATH;
        private unsafe sbyte* STR_GETTITLE;
        private unsafe sbyte* STR_GETDESCRIPTION;
        private unsafe sbyte* STR_GETAUTHOR;
        private unsafe sbyte* STR_GETCONTACT;
        private unsafe sbyte* STR_GETDEVICESUPPORTED;
        private unsafe sbyte* STR_REGEVENTNOTIFICATION;
        private unsafe sbyte* STR_UNREGEVENTNOTIFICATION;
        private unsafe sbyte* STR_ISRUNNING;
        private unsafe sbyte* STR_UPDATEAPPLIST;
        private unsafe sbyte* STR_GETCATEGORY;
        private unsafe sbyte* STR_SETATTRIBUTE;
        private unsafe sbyte* STR_SETZENTEVIKHUE;

        public virtual event ChromaSDKAppChanged OnChromaSDKAppChangedEvent
        {
            // Synchronized serializes add and remove on this instance, so two concurrent
            // subscribers cannot both combine from the same old list and lose one handler.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                _onChromaSDKAppChanged = (ChromaSDKAppChanged)(Delegate.Combine(_onChromaSDKAppChanged, value));
            }
            
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                _onChromaSDKAppChanged = (ChromaSDKAppChanged)(Delegate.Remove(_onChromaSDKAppChanged, value));
            }
        }
        
        [SpecialName]
        protected virtual void raise_OnChromaSDKAppChangedEvent()
        {
            // Copying the field to a local means a concurrent remove between the null check and
            // the call cannot leave a null delegate to invoke.
            ChromaSDKAppChanged handler = _onChromaSDKAppChanged;
            if ((Delegate)handler != null)
            {
                handler();
            }
        }

        private ChromaSDKUpdate _onPreChromaSDKUpdate;

        private ChromaSDKUpdate _onChromaSDKUpdate;

        /// <summary>
        /// Refreshes the application list before returning, so callers get the current applications
        /// rather than those from the last callback.
        /// </summary>
        public virtual ChromaSDK GetChromaSDK()
        {
            if (!_bInit)
            {
                return null;
            }
            RefreshAppList();
            return _chromaSDK;
        }

        public virtual List<string> GetSupportedChromaDevices(string applicationID)
        {
            if (!_bInit)
            {
                return null;
            }

            List<string> supportedDevices = new List<string>();
            // Example: with a keyboard and a mouse that both have the feature, and an application
            // whose SupportedDeviceTypes holds only the keyboard's type, the list holds just the
            // keyboard's name. An unknown applicationID gives an empty list, not null.
            foreach (IDeviceInstance instance in _deviceInstances)
            {
                if (_featureManager.HasFeature(instance.Product_ID, ChromaSDK._id))
                {
                    int index = _chromaSDK.ChromaApplications.FindIndex(new FindIDPredicate(applicationID).Matched);
                    if (index >= 0 && _chromaSDK.ChromaApplications[index].SupportedDeviceTypes.Contains((int)instance.Type))
                    {
                        supportedDevices.Add(instance.Name);
                    }
                }
            }
            
            return supportedDevices;
        }

        public virtual event ChromaSDKUpdate OnPreChromaSDKUpdateEvent
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                _onPreChromaSDKUpdate = (ChromaSDKUpdate)(Delegate.Combine(_onPreChromaSDKUpdate, value));
            }
            
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                _onPreChromaSDKUpdate = (ChromaSDKUpdate)(Delegate.Remove(_onPreChromaSDKUpdate, value));
            }
        }
        
        [SpecialName]
        protected virtual void raise_OnPreChromaSDKUpdateEvent()
        {
            ChromaSDKUpdate handler = _onPreChromaSDKUpdate;
            if ((Delegate)handler != null)
            {
                handler();
            }
        }

        public virtual event ChromaSDKUpdate OnChromaSDKUpdateEvent
        {
           [MethodImpl(MethodImplOptions.Synchronized)]
           add
            {
                _onChromaSDKUpdate = (ChromaSDKUpdate)(Delegate.Combine(_onChromaSDKUpdate, value));
            }
            
           [MethodImpl(MethodImplOptions.Synchronized)]
           remove
            {
                _onChromaSDKUpdate = (ChromaSDKUpdate)(Delegate.Remove(_onChromaSDKUpdate, value));
            }
        }
        
        [SpecialName]
        protected virtual void raise_OnChromaSDKUpdateEvent()
        {
            ChromaSDKUpdate handler = _onChromaSDKUpdate;
            if ((Delegate)handler != null)
            {
                handler();
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsSynapseLightingEnabled([MarshalAs(UnmanagedType.U1)] bool bSkipLogin)
        {
            // The login check runs before the init check, so a logged-out user gets false even
            // when the SDK is not initialized.
            if (!bSkipLogin && !_accounts.IsLoggedInUser(false))
            {
                return false;
            }
            if (!_bInit)
            {
                return true;
            }

            // The result stays true only if no device has the feature with its type in the active
            // set. The first such device sets it to false, and the next pass breaks out of the
            // loop.
            bool enabled = true;
            foreach (IDeviceInstance instance in _deviceInstances)
            {
                if (!enabled)
                {
                    break;
                }
                if (!_featureManager.HasFeature(instance.Product_ID, ChromaSDK._id) || !_activeDevice.Contains((int)instance.Type))
                {
                    continue;
                }
                enabled &= false;
            }

            return enabled;
        }
        
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsSynapseLightingEnabled(uint pid, [MarshalAs(UnmanagedType.U1)] bool bSkipLogin)
        {
            if (!bSkipLogin && !_accounts.IsLoggedInUser(false))
            {
                return false;
            }
            // A pid without the feature, or any pid before init, counts as enabled.
            if (_bInit && _featureManager.HasFeature(pid, ChromaSDK._id))
            {
                Device device = _configManager.FindDeviceByPid(pid);
                // A pid that the configurator does not know is also treated as enabled.
                if (device == null)
                {
                    return true;
                }

                return !_activeDevice.Contains((int)device.Type);
            }

            return true;
        }

        /// <summary>
        /// Type and pData are ignored, so every notification from native code takes the same path.
        /// </summary>
        private unsafe int ChromaCallback(uint Type, void* pData)
        {
            // The refresh comes before the events so that handlers calling GetChromaSDK or
            // GetSupportedChromaDevices see the new list.
            RefreshAppList();
            
            raise_OnPreChromaSDKUpdateEvent();
            raise_OnChromaSDKUpdateEvent();
            raise_OnChromaSDKAppChangedEvent();

            object[] strArrays = new object[1];
            // Passing true skips the login check, so the logged value reflects only the device
            // state.
            strArrays[0] = (IsSynapseLightingEnabled(true) ? bool.TrueString : bool.FalseString);
            _logger.Info("IsSynapseLightingEnabled: {0}", strArrays);
            return 0;
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
        {
            // Resources are released only on the explicit Dispose path, where A_0 is true.
            if (A_0)
            {
                ReleaseResources();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// Carries an application id so Matched can be passed as a Predicate to List.FindIndex.
    /// Comparison uses string.Equals, which is ordinal and case-sensitive.
    /// </summary>
    public class FindIDPredicate
    {
        private string _id;

        public FindIDPredicate(string id)
        {
            _id = id;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool Matched(ChromaApplication app)
        {
            return app.Id.Equals(_id);
        }
    }

    public class ChromaSDKWrapperPackage : IPackage, IDisposable
    {
        public ChromaSDKWrapperPackage()
        {
        }

        public virtual void RegisterServices(SimpleInjector.Container container)
        {
            // One Singleton registration is shared by both interfaces, so resolving
            // IChromaSDKManager or IChromaLightingManager yields the same wrapper instance, with
            // one set of event subscribers and one init state.
            SimpleInjector.Registration registration =
                SimpleInjector.Lifestyle.Singleton.CreateRegistration<ChromaSDKWrapper>(container);
            container.AddRegistration(typeof(IChromaSDKManager), registration);
            container.AddRegistration(typeof(IChromaLightingManager), registration);
        }
        
        /// <summary>
        /// Holds nothing to release; the override point exists only to complete the dispose
        /// pattern.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
}
