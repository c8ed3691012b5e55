// Stand-in for the Chroma SDK runtime RzAPIChromaSDK.dll, the native library that 314
// Common.ChromaSDKWrapperLib (ChromaSDKWrapper) calls. These machines have no Chroma SDK, so its
// entry points (Init, UnInit, GetNumApps, GetApp, SetAppList, IsEnabled, Enable, GetAppPath,
// GetTitle, GetDescription, GetAuthor, GetContact, GetDeviceSupported, RegEventNotification,
// UnregEventNotification, IsRunning, UpdateAppList, GetCategory, SetAttribute, SetZentevikHue) are
// plain managed functions over an in-memory application registry. Applications that use the SDK
// register themselves with it when they start (AppConnected) and leave when they exit
// (AppDisconnected); each of those changes is announced to the registered event notification, as the
// runtime does. Nothing is kept across a process restart.
using System;
using System.Collections.Generic;
using System.Linq;

namespace RzAPIChromaSDK
{
    /// <summary>
    /// Event notification the runtime calls when its application list changes (type, data).
    /// </summary>
    public delegate int ChromaSDKEventNotification(uint type, IntPtr data);

    public static class ChromaSDKAPI
    {
        public const int RZRESULT_SUCCESS = 0;
        public const int RZRESULT_NOT_VALID_STATE = 65;
        public const int RZRESULT_NOT_FOUND = 1168;
        public const int RZRESULT_INVALID_PARAMETER = 87;

        /// <summary>Event type sent when an application connects, disconnects or changes.</summary>
        public const uint EVENT_APPLIST_CHANGED = 1;

        /// <summary>Attribute id of a device's polling rate (SetAttribute).</summary>
        public const uint ATTRIBUTE_POLLINGRATE = 1;

        /// <summary>Category values (GetCategory).</summary>
        public const int CATEGORY_APPLICATION = 1;
        public const int CATEGORY_GAME = 2;

        private class App
        {
            public string Id;
            public string Path;
            public string Title;
            public string Description;
            public string Author;
            public string Contact;
            public int Category;
            public int[] DeviceTypes;
            public bool Enabled;
            public bool Running;
        }

        private static readonly object _lock = new object();
        private static readonly List<App> _apps = new List<App>();
        private static bool _globalEnabled = true;
        private static int _initCount;
        private static ChromaSDKEventNotification _notification;
        private static readonly Dictionary<uint, Dictionary<uint, uint>> _attributes = new Dictionary<uint, Dictionary<uint, uint>>();
        private static string _zentevikHuePath = string.Empty;

        public static int Init()
        {
            lock (_lock)
            {
                _initCount++;
                return RZRESULT_SUCCESS;
            }
        }

        public static int UnInit()
        {
            lock (_lock)
            {
                if (_initCount == 0) return RZRESULT_NOT_VALID_STATE;
                _initCount--;
                if (_initCount == 0) _notification = null;
                return RZRESULT_SUCCESS;
            }
        }

        public static int RegEventNotification(ChromaSDKEventNotification notification)
        {
            lock (_lock)
            {
                if (_initCount == 0) return RZRESULT_NOT_VALID_STATE;
                if (notification == null) return RZRESULT_INVALID_PARAMETER;
                _notification = notification;
                return RZRESULT_SUCCESS;
            }
        }

        public static int UnregEventNotification()
        {
            lock (_lock)
            {
                _notification = null;
                return RZRESULT_SUCCESS;
            }
        }

        /// <summary>
        /// The runtime reads its registry again; here the list is always current.
        /// </summary>
        public static int UpdateAppList()
        {
            lock (_lock)
            {
                return _initCount == 0 ? RZRESULT_NOT_VALID_STATE : RZRESULT_SUCCESS;
            }
        }

        public static int GetNumApps(out int count)
        {
            lock (_lock)
            {
                count = _apps.Count;
                return _initCount == 0 ? RZRESULT_NOT_VALID_STATE : RZRESULT_SUCCESS;
            }
        }

        /// <summary>
        /// Id of the application at this place of the priority list.
        /// </summary>
        public static int GetApp(int index, out string appId)
        {
            lock (_lock)
            {
                appId = null;
                if (index < 0 || index >= _apps.Count) return RZRESULT_INVALID_PARAMETER;
                appId = _apps[index].Id;
                return RZRESULT_SUCCESS;
            }
        }

        /// <summary>
        /// Sets the priority order: the given ids first in the given order, the remaining
        /// applications after them. An unknown id changes nothing.
        /// </summary>
        public static int SetAppList(string[] appIds)
        {
            lock (_lock)
            {
                if (appIds == null) return RZRESULT_INVALID_PARAMETER;
                var ordered = new List<App>();
                foreach (var id in appIds)
                {
                    var app = Find(id);
                    if (app == null) return RZRESULT_NOT_FOUND;
                    if (!ordered.Contains(app)) ordered.Add(app);
                }
                ordered.AddRange(_apps.Where(x => !ordered.Contains(x)).ToList());
                _apps.Clear();
                _apps.AddRange(ordered);
                return RZRESULT_SUCCESS;
            }
        }

        /// <summary>
        /// A null or empty id reads the global switch.
        /// </summary>
        public static int IsEnabled(string appId, out bool enabled)
        {
            lock (_lock)
            {
                enabled = false;
                if (string.IsNullOrEmpty(appId))
                {
                    enabled = _globalEnabled;
                    return RZRESULT_SUCCESS;
                }
                var app = Find(appId);
                if (app == null) return RZRESULT_NOT_FOUND;
                enabled = app.Enabled;
                return RZRESULT_SUCCESS;
            }
        }

        /// <summary>
        /// A null or empty id sets the global switch.
        /// </summary>
        public static int Enable(string appId, bool enable)
        {
            lock (_lock)
            {
                if (string.IsNullOrEmpty(appId))
                {
                    _globalEnabled = enable;
                    return RZRESULT_SUCCESS;
                }
                var app = Find(appId);
                if (app == null) return RZRESULT_NOT_FOUND;
                app.Enabled = enable;
                return RZRESULT_SUCCESS;
            }
        }

        public static int IsRunning(string appId, out bool running)
        {
            lock (_lock)
            {
                var app = Find(appId);
                running = app != null && app.Running;
                return app == null ? RZRESULT_NOT_FOUND : RZRESULT_SUCCESS;
            }
        }

        public static int GetAppPath(string appId, out string path) { return Get(appId, x => x.Path, out path); }
        public static int GetTitle(string appId, out string title) { return Get(appId, x => x.Title, out title); }
        public static int GetDescription(string appId, out string description) { return Get(appId, x => x.Description, out description); }
        public static int GetAuthor(string appId, out string author) { return Get(appId, x => x.Author, out author); }
        public static int GetContact(string appId, out string contact) { return Get(appId, x => x.Contact, out contact); }
        public static int GetCategory(string appId, out int category) { return Get(appId, x => x.Category, out category); }
        public static int GetDeviceSupported(string appId, out int[] deviceTypes) { return Get(appId, x => x.DeviceTypes.ToArray(), out deviceTypes); }

        /// <summary>
        /// Stores a device attribute (e.g. ATTRIBUTE_POLLINGRATE) by product id.
        /// </summary>
        public static int SetAttribute(uint pid, uint attribute, uint value)
        {
            lock (_lock)
            {
                if (_initCount == 0) return RZRESULT_NOT_VALID_STATE;
                if (!_attributes.ContainsKey(pid)) _attributes[pid] = new Dictionary<uint, uint>();
                _attributes[pid][attribute] = value;
                return RZRESULT_SUCCESS;
            }
        }

        public static int GetAttribute(uint pid, uint attribute, out uint value)
        {
            lock (_lock)
            {
                value = 0;
                Dictionary<uint, uint> attributes;
                if (!_attributes.TryGetValue(pid, out attributes) || !attributes.TryGetValue(attribute, out value))
                    return RZRESULT_NOT_FOUND;
                return RZRESULT_SUCCESS;
            }
        }

        public static int SetZentevikHue(string path)
        {
            lock (_lock)
            {
                if (path == null) return RZRESULT_INVALID_PARAMETER;
                _zentevikHuePath = path;
                return RZRESULT_SUCCESS;
            }
        }

        /// <summary>
        /// An application that uses the SDK starts and registers (the SDK client side of the
        /// runtime). A new application starts enabled; a known one is marked running again.
        /// </summary>
        public static int AppConnected(string appId, string path, string title, string description, string author, string contact, int category, int[] deviceTypes)
        {
            lock (_lock)
            {
                if (string.IsNullOrEmpty(appId)) return RZRESULT_INVALID_PARAMETER;
                var app = Find(appId);
                if (app == null)
                {
                    app = new App { Id = appId, Enabled = true };
                    _apps.Add(app);
                }
                app.Path = path ?? string.Empty;
                app.Title = title ?? string.Empty;
                app.Description = description ?? string.Empty;
                app.Author = author ?? string.Empty;
                app.Contact = contact ?? string.Empty;
                app.Category = category;
                app.DeviceTypes = deviceTypes ?? new int[0];
                app.Running = true;
            }
            Notify();
            return RZRESULT_SUCCESS;
        }

        /// <summary>
        /// The application exits; it stays in the registry, not running.
        /// </summary>
        public static int AppDisconnected(string appId)
        {
            lock (_lock)
            {
                var app = Find(appId);
                if (app == null) return RZRESULT_NOT_FOUND;
                app.Running = false;
            }
            Notify();
            return RZRESULT_SUCCESS;
        }

        private static void Notify()
        {
            ChromaSDKEventNotification notification;
            lock (_lock)
            {
                notification = _notification;
            }
            notification?.Invoke(EVENT_APPLIST_CHANGED, IntPtr.Zero);
        }

        private static App Find(string appId)
        {
            return _apps.FirstOrDefault(x => x.Id == appId);
        }

        private static int Get<T>(string appId, Func<App, T> select, out T value)
        {
            lock (_lock)
            {
                value = default(T);
                var app = Find(appId);
                if (app == null) return RZRESULT_NOT_FOUND;
                value = select(app);
                return RZRESULT_SUCCESS;
            }
        }
    }
}
