/*
 * Supplies assemblies the runtime cannot find by loading them from resources embedded in this
 * assembly. Attach subscribes ResolveAssembly to the app domain's AssemblyResolve event once. Each
 * request first checks a cache of earlier misses, then assemblies already loaded, then the
 * embedded resources mapped in the static constructor, optionally with symbols. Resources whose
 * names end in ".compressed" are deflate-decompressed into memory before loading.
 */
namespace Costura
{
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Threading;

static class AssemblyLoader
{
	/// <summary>
	/// nullCache is read and written only under nullCacheLock. The two name maps are filled in the
	/// static constructor and only read afterwards.
	/// </summary>
	static object nullCacheLock = new object();
	static Dictionary<string, bool> nullCache = new Dictionary<string, bool>();
	static Dictionary<string, string> assemblyNames = new Dictionary<string, string>();
	static Dictionary<string, string> symbolNames = new Dictionary<string, string>();

	/// <summary>
	/// Maps a null culture to an empty string, so a missing culture and the invariant culture
	/// compare equal.
	/// </summary>
	static string CultureToString(CultureInfo culture)
	{
		if (culture == null)
		{
			return "";
		}
		return culture.Name;
	}

	/// <summary>
	/// Matches on simple name and culture, ignoring case, version and public key. The first match
	/// in load order is returned.
	/// </summary>
	static Assembly ReadExistingAssembly(AssemblyName name)
	{
		var currentDomain = AppDomain.CurrentDomain;
		var loadedAssemblies = currentDomain.GetAssemblies();
		
		foreach (var assembly in loadedAssemblies)
		{
			var assemblyName = assembly.GetName();
			var hasSameName = string.Equals(assemblyName.Name, name.Name, StringComparison.InvariantCultureIgnoreCase);
			var hasSameCulture = string.Equals(CultureToString(assemblyName.CultureInfo), CultureToString(name.CultureInfo), StringComparison.InvariantCultureIgnoreCase);
            
			if (hasSameName && hasSameCulture)
			{
				return assembly;
			}
		}
		return null;
	}

#pragma warning disable 1591
	[SuppressMessage("Microsoft.Security", "CA2109:ReviewVisibleEventHandlers", MessageId = "0#", Justification = "Calling public API")]
    public static Assembly ResolveAssembly(object sender, ResolveEventArgs e)
	{
		lock (nullCacheLock)
		{
			if (nullCache.ContainsKey(e.Name))
			{
				return null;
			}
		}

		var name = new AssemblyName(e.Name);

		var existingAssembly = ReadExistingAssembly(name);
		if (existingAssembly != null)
		{
			return existingAssembly;
		}

		// A request for "log4net, Version=…, Culture=neutral" becomes the key "log4net", which
		// maps to the resource "costura.log4net.dll.compressed".
		var assembly = ReadFromEmbeddedResources(assemblyNames, symbolNames, name);
				
		if (assembly == null)
		{
			lock (nullCacheLock)
			{
				// The cache is keyed by the full requested name, so later requests for exactly
				// that name return null at once.
				nullCache[e.Name] = true;
			}

            // The miss is cached before this Load, so a nested resolve for the same name returns
            // null instead of recursing.
            if (name.Flags == AssemblyNameFlags.Retargetable)
            {
                // This is needed to load retargetable assemblies
                // See http://blogs.msdn.com/b/suzcook/archive/2003/05/29/57143.aspx
                assembly = Assembly.Load(name);
            }
		}

		return assembly;
	}


#pragma warning restore 1591

	static void CopyTo(Stream source, Stream destination)
	{
		var buffer = new byte[81920];
		int read;
		while ((read = source.Read(buffer, 0, buffer.Length)) != 0)
		{
			destination.Write(buffer, 0, read);
		}
	}

	static Stream LoadStream(string fullname)
	{
		var executingAssembly = Assembly.GetExecutingAssembly();
		// The decompressed copy is rewound to the start, and the resource and deflate streams are
		// disposed once copying finishes.
		if (fullname.EndsWith(".compressed"))
		{
			using (var stream = executingAssembly.GetManifestResourceStream(fullname))
			using (var compressStream = new DeflateStream(stream, CompressionMode.Decompress))
			{
				var memStream = new MemoryStream();
				CopyTo(compressStream, memStream);
				memStream.Position = 0;
				return memStream;
			}
		}
		return executingAssembly.GetManifestResourceStream(fullname);
	}

	static Stream LoadStream(Dictionary<string, string> resourceNames, string name)
	{
		string resourceName;
		// Returns null when the name has no mapping.
		if (resourceNames.TryGetValue(name, out resourceName))
		{
			return LoadStream(resourceName);
		}
		return null;
	}

	static byte[] ReadStream(Stream stream)
	{
		var buffer = new byte[stream.Length];
		stream.Read(buffer, 0, buffer.Length);
		return buffer;
	}

	static Assembly ReadFromEmbeddedResources(Dictionary<string, string> assemblyNames, Dictionary<string, string> symbolNames, AssemblyName requestedAssemblyName)
	{
        var assemblyName = requestedAssemblyName.Name.ToLowerInvariant();
        // With a culture, the key gets a prefix, so "Foo" in culture "fr" becomes "fr.foo".
        if (requestedAssemblyName.CultureInfo != null && !string.IsNullOrEmpty(requestedAssemblyName.CultureInfo.Name))            
        {
			// this IS done without invariance, as it obviously needs to match the case of the icu folder
            assemblyName = string.Format("{0}.{1}", requestedAssemblyName.CultureInfo.Name, assemblyName);
        }
			
		byte[] assemblyData;
		using (var stream = LoadStream(assemblyNames, assemblyName))
		{
			if (stream == null)
			{
				return null;
			}
			assemblyData = ReadStream(stream);
		}
		using (var stream = LoadStream(symbolNames, assemblyName))
		{
			if (stream != null)
			{
				var symbolData = ReadStream(stream);
				// Symbols are loaded together with the assembly only when a symbol resource exists
				// under the same key.
				return Assembly.Load(assemblyData, symbolData);
			}
		}
		return Assembly.Load(assemblyData);
	}

	static int isAttached;

	public static void Attach()
	{
		// Only the first caller sees 0 and subscribes, so concurrent or repeated calls add the
		// handler just once.
		if (Interlocked.Exchange(ref isAttached, 1) == 1)
		{
			return;
		}

		AppDomain.CurrentDomain.AssemblyResolve += ResolveAssembly;
	}

	/// <summary>
	/// Keys are lowercase to match the lowercased request names built in ReadFromEmbeddedResources.
	/// </summary>
	static AssemblyLoader()
	{
		assemblyNames.Add("log4net", "costura.log4net.dll.compressed");
		assemblyNames.Add("newtonsoft.json", "costura.newtonsoft.json.dll.compressed");
		assemblyNames.Add("ixtelin.razerinstallerutility", "costura.ixtelin.razerinstallerutility.dll.compressed");
		assemblyNames.Add("updateutility", "costura.updateutility.dll.compressed");
	}
}
}
