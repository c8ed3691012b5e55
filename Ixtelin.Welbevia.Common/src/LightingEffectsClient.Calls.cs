using Contract.BasicLightingEffectsLib;
using Contract.LightingEffectsLib;
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace Ixtelin.Welbevia.Common
{
    /// <summary>
    /// The light pac (LightingEffects) calls the screens wait for, on the service's
    /// api/LightingEffects and api/BasicLightingEffects actions. A failed call is logged and gives
    /// null, 0 or false.
    /// </summary>
    public partial class LightingEffectsClient
    {
        /// <summary>
        /// Fills effect with the service's light pac for effect's device and profile
        /// (getbydeviceprofile); false, leaving effect as it was, when the service gives none.
        /// </summary>
        public bool Get(ref LightingEffects effect)
        {
            LightingEffects request = effect;
            LightingEffects result = HttpConnectionHelper.RunSync(() => _http.SendAsync<LightingEffects>(HttpMethod.Post, "api/LightingEffects/getbydeviceprofile", request));
            if (result == null)
                return false;
            effect = result;
            return true;
        }

        /// <summary>Saves the light pac and applies it (putbyfeature).</summary>
        public bool Set(LightingEffects item)
        {
            return HttpConnectionHelper.RunSync(() => _http.PutByFeatureAsync("LightingEffects", item));
        }

        public List<LightingEffects> LoadLightPacsSync()
        {
            return HttpConnectionHelper.RunSync(() => _http.GetAsync<List<LightingEffects>>("api/LightingEffects/getall"));
        }

        public LightingEffects GetActiveLightPacSync()
        {
            return HttpConnectionHelper.RunSync(() => _http.GetAsync<LightingEffects>("api/LightingEffects/getactive"));
        }

        /// <summary>The light pac the device starts with (getdefaulteffect).</summary>
        public LightingEffects GetDefault(long handle)
        {
            return HttpConnectionHelper.RunSync(() => _http.GetAsync<LightingEffects>("api/LightingEffects/getdefaulteffect?handle=" + handle));
        }

        /// <summary>How many lighting regions (ports) the device has connected (getnumregions).</summary>
        public uint GetConnectedPorts(long handle)
        {
            return HttpConnectionHelper.RunSync(() => _http.GetValueAsync<uint>("api/LightingEffects/getnumregions?handle=" + handle, 0u));
        }

        public bool RenameLightPacs(Guid id, string name)
        {
            string url = "api/LightingEffects/rename?id=" + id + "&name=" + Uri.EscapeDataString(name ?? string.Empty);
            return HttpConnectionHelper.RunSync(() => _http.SendAsync(HttpMethod.Put, url, null));
        }

        public bool DeleteLightPac(Guid id)
        {
            return HttpConnectionHelper.RunSync(() => _http.SendAsync(HttpMethod.Delete, "api/LightingEffects/delete?id=" + id, null));
        }

        /// <summary>Writes the chosen light pacs into one file (exportmultiple).</summary>
        public bool ExportMultipleLightPac(List<Guid> lightingPacs, string exportFilePath)
        {
            string url = "api/LightingEffects/exportmultiple?exportFilePath=" + Uri.EscapeDataString(exportFilePath ?? string.Empty);
            return HttpConnectionHelper.RunSync(() => _http.SendAsync(HttpMethod.Put, url, lightingPacs));
        }

        /// <summary>The light pacs an export file holds (getalllightingpac), to choose from before importing.</summary>
        public List<LightingEffects> GetAllLightingPac(string zipPath)
        {
            string url = "api/LightingEffects/getalllightingpac?zipPath=" + Uri.EscapeDataString(zipPath ?? string.Empty);
            return HttpConnectionHelper.RunSync(() => _http.GetAsync<List<LightingEffects>>(url));
        }

        /// <summary>Imports the chosen light pacs of the file last read by GetAllLightingPac (importmultiple).</summary>
        public bool ImportMultipleLightPac(List<Guid> lightingPacs)
        {
            return HttpConnectionHelper.RunSync(() => _http.SendAsync(HttpMethod.Put, "api/LightingEffects/importmultiple", lightingPacs));
        }

        /// <summary>
        /// Fills effect with the device's basic lighting for effect's profile
        /// (api/BasicLightingEffects/getbydeviceprofile); false, leaving it, when there is none.
        /// </summary>
        public bool GetBasicLighting(ref BasicLightingEffects effect)
        {
            BasicLightingEffects request = effect;
            BasicLightingEffects result = HttpConnectionHelper.RunSync(() => _http.SendAsync<BasicLightingEffects>(HttpMethod.Post, "api/BasicLightingEffects/getbydeviceprofile", request));
            if (result == null)
                return false;
            effect = result;
            return true;
        }

        public bool SetBasicLightingEffect(BasicLightingEffects effect)
        {
            return HttpConnectionHelper.RunSync(() => _http.PutByFeatureAsync("BasicLightingEffects", effect));
        }
    }
}
