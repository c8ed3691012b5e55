// Stand-in for the hub manager of Microsoft.AspNet.SignalR.Core (not served by the registry):
// finds hub classes in the loaded assemblies by hub name ([HubName] or the class name, any case)
// and their client-callable methods by name (any case) and argument count.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using Microsoft.AspNet.SignalR.Hubs;

namespace Microsoft.AspNet.SignalR.Infrastructure
{
    internal static class HubLocator
    {
        private static readonly object _scanLock = new object();
        private static Dictionary<string, HubDescriptor> _hubs = new Dictionary<string, HubDescriptor>(StringComparer.OrdinalIgnoreCase);
        private static int _scannedAssemblies = -1;
        private static readonly ConcurrentDictionary<Type, MethodInfo[]> _methods = new ConcurrentDictionary<Type, MethodInfo[]>();

        public static string GetHubName(Type hubType)
        {
            var attribute = (HubNameAttribute)Attribute.GetCustomAttribute(hubType, typeof(HubNameAttribute), false);
            return attribute?.HubName ?? hubType.Name;
        }

        /// <summary>
        /// The hub named name, or null. Assemblies loaded since the last look are searched too.
        /// </summary>
        public static HubDescriptor Find(string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            lock (_scanLock)
            {
                HubDescriptor descriptor;
                if (_hubs.TryGetValue(name, out descriptor))
                    return descriptor;
                Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
                if (assemblies.Length == _scannedAssemblies)
                    return null;
                _hubs = Scan(assemblies);
                _scannedAssemblies = assemblies.Length;
                return _hubs.TryGetValue(name, out descriptor) ? descriptor : null;
            }
        }

        private static Dictionary<string, HubDescriptor> Scan(Assembly[] assemblies)
        {
            var hubs = new Dictionary<string, HubDescriptor>(StringComparer.OrdinalIgnoreCase);
            foreach (Assembly assembly in assemblies)
            {
                if (assembly.IsDynamic)
                    continue;
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException ex)
                {
                    types = ex.Types.Where(t => t != null).ToArray();
                }
                catch (Exception)
                {
                    continue;
                }
                foreach (Type type in types)
                {
                    if (type.IsAbstract || !(type.IsPublic || type.IsNestedPublic) || !typeof(IHub).IsAssignableFrom(type))
                        continue;
                    string name = GetHubName(type);
                    HubDescriptor existing;
                    if (hubs.TryGetValue(name, out existing))
                    {
                        // A second public hub class with a name already taken is only traced and
                        // skipped here, so the first one found is kept; SignalR itself throws when
                        // it finds duplicate hub names.
                        if (existing.HubType != type)
                            Trace.TraceWarning("Hub name {0} is used by {1} and {2}; the first is kept.", name, existing.HubType.FullName, type.FullName);
                        continue;
                    }
                    hubs[name] = new HubDescriptor { Name = name, HubType = type };
                }
            }
            return hubs;
        }

        /// <summary>
        /// The public method named name that takes argumentCount arguments (trailing optional
        /// parameters may be left out), or null. Methods of Hub and object are not callable.
        /// </summary>
        public static MethodInfo FindMethod(Type hubType, string name, int argumentCount)
        {
            MethodInfo[] methods = _methods.GetOrAdd(hubType, type => type
                .GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .Where(m => !m.IsSpecialName && !m.ContainsGenericParameters
                    && !m.GetBaseDefinition().DeclaringType.IsAssignableFrom(typeof(Hub)))
                .ToArray());

            var named = methods.Where(m => string.Equals(m.Name, name, StringComparison.OrdinalIgnoreCase)).ToList();
            return named.FirstOrDefault(m => m.GetParameters().Length == argumentCount)
                ?? named.FirstOrDefault(m =>
                {
                    ParameterInfo[] parameters = m.GetParameters();
                    return parameters.Length > argumentCount && parameters.Skip(argumentCount).All(p => p.IsOptional);
                });
        }
    }
}
