// Stand-in for SimpleInjector.Packaging (not served by the registry): finds every concrete
// IPackage in the given assemblies, creates it and lets it register its services.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SimpleInjector.Packaging;

namespace SimpleInjector
{
    /// <summary>
    /// Instantiates all concrete, non-generic IPackage classes that the given assemblies export,
    /// then lets each one register its services on the container.
    /// </summary>
    public static class PackageExtensions
    {
        public static void RegisterPackages(this Container container, IEnumerable<Assembly> assemblies)
        {
            foreach (var package in GetPackages(assemblies))
                package.RegisterServices(container);
        }

        static IEnumerable<IPackage> GetPackages(IEnumerable<Assembly> assemblies)
        {
            return assemblies
                .Distinct()
                .SelectMany(GetLoadableTypes)
                .Where(t => typeof(IPackage).IsAssignableFrom(t) && t.IsClass && !t.IsAbstract && !t.ContainsGenericParameters)
                .Select(t => (IPackage)Activator.CreateInstance(t))
                .ToList();
        }

        static IEnumerable<Type> GetLoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetExportedTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }
    }
}
