using Newtonsoft.Json;
using Contract.LedBoxLib;
using Contract.LightingEffectsLib;
using Contract.UISettingsLib;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace Ixtelin.Welbevia.Common
{
    /// <summary>
    /// Client for lighting effect calls to the local service; reads return null or false when the
    /// response status is not a success.
    /// </summary>
    public partial class LightingEffectsClient
    {
        /// <summary>
        /// Connection Variable
        /// </summary>
        private HttpConnectionHelper _http;

        /// <summary>
        /// Create LightingEffectsClient object.
        /// </summary>
        public LightingEffectsClient()
        {
            _http = new HttpConnectionHelper();
        }

        /// <summary>
        /// Get the led strip and its type.
        /// </summary>
        /// <param name="handle">hardware handle</param>
        /// <returns>List of LedStrip.</returns>
        public async Task<List<LedStrip>> GetStrips(long handle)
        {
            // The handle goes as the query argument of the service's getstrips action.
            HttpResponseMessage response = await _http.GetCallAsync("LightingEffects/getstrips?handle=" + handle);

            if (response.IsSuccessStatusCode)
            {
                string content = await response.Content.ReadAsStringAsync();

                return JsonConvert.DeserializeObject<List<LedStrip>>(content);
            }
            else
            {
                // Null means a failed request, so callers must check for it before walking the
                // list.
                return null;
            }
        }

        /// <summary>
        /// Get Chroma Studio current setting.
        /// </summary>
        /// <returns>Chroma studio setting</returns>
        public async Task<bool> GetChromaStudioSetting()
        {
            // The service keeps the setting in its global app settings (api/GlobalAppSettings/get).
            HttpResponseMessage response = await _http.GetCallAsync("GlobalAppSettings/get");

            if (response.IsSuccessStatusCode)
            {
                string content = await response.Content.ReadAsStringAsync();

                // A failed request, settings not loaded yet (null) and a disabled setting all come
                // back as false, so callers cannot tell them apart.
                return JsonConvert.DeserializeObject<GlobalAppSettings>(content)?.IsChromaStudioEnabled ?? false;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Set Chroma studio current setting.
        /// </summary>
        /// <param name="value">Enable or not the chroma studio</param>
        public async Task SetEnableChromaStudio(bool value)
        {
            // The value goes as the query argument of the global app settings' PUT action.
            await _http.SendAsync(HttpMethod.Put, "api/GlobalAppSettings/setenablechromastudio?value=" + value, null);
        }

        /// <summary>
        /// Set Last Effect of device
        /// </summary>
        public async Task<bool> SetLastEffect(bool isApplyLightPac)
        {
            // The flag is passed as a query string.
            HttpResponseMessage response = await _http.GetCallAsync("LightingEffects/setlasteffect?isApplyLightPac=" + isApplyLightPac);

            if (response.IsSuccessStatusCode)
            {
                string content = await response.Content.ReadAsStringAsync();

                return JsonConvert.DeserializeObject<bool>(content);
            }
            else
            {
                // False covers both a failed request and a false answer from the service.
                return false;
            }
        }
        /// <summary>
        /// Stop previewing driver effect,then revert back to Lightpac: the service applies the
        /// active light pac again (setlasteffect with isApplyLightPac).
        /// </summary>
        public async Task SetPreviewForActivePac()
        {
            await SetLastEffect(true);
        }

        /// <summary>
        /// Update light pac object.
        /// </summary>
        /// <param name="item">light pac object</param>
        public async Task SetAsync(LightingEffects item)
        {
            // Saved (mode "advanced", which also makes it the active pac) or only applied (mode
            // "preview") by the service's putbyfeature, as Set does.
            await _http.PutByFeatureAsync("LightingEffects", item);
        }

        /// <summary>
        /// Get all light pacs.
        /// </summary>
        /// <returns>All saved light pacs</returns>
        public async Task<List<LightingEffects>> LoadLightPacs()
        {
            HttpResponseMessage response = await _http.GetCallAsync("LightingEffects/getall");

            if (response.IsSuccessStatusCode)
            {
                string responseString = await response.Content.ReadAsStringAsync();

                return JsonConvert.DeserializeObject<List<LightingEffects>>(responseString);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Get the active light pac.
        /// </summary>
        /// <returns>The active light pac</returns>
        public async Task<LightingEffects> GetActiveLightPac()
        {
            HttpResponseMessage response = await _http.GetCallAsync("LightingEffects/getactive");

            if (response.IsSuccessStatusCode)
            {
                string responseString = await response.Content.ReadAsStringAsync();

                return JsonConvert.DeserializeObject<LightingEffects>(responseString);
            }
            else
            {
                return null;
            }
        }
    }
}
