using Ixtelin.Welbevia.Logging;
using Newtonsoft.Json;
using System;
using System.Net.Http;

namespace Ixtelin.Welbevia.Common
{
    /// <summary>
    /// Thin client for module cleanup calls; every method here starts a request and returns without
    /// exposing any result.
    /// </summary>
    public class ModulesClient
    {
        /// <summary>
        /// Connection Variable
        /// </summary>
        private HttpConnectionHelper _http;

        /// <summary>
        /// Create ModulesClient object.
        /// </summary>
        public ModulesClient()
        {
            _http = new HttpConnectionHelper();
        }

        /// <summary>
        /// Delete all macros.
        /// </summary>
        public async void DeleteAllMacros()
        {
            // Async void cannot be awaited, so callers get no completion signal, and an exception
            // from the call is handled here rather than raised outside any caller's try block.
            try
            {
                HttpResponseMessage response = await _http.GetCallAsync("Modules/DeleteAllMacros");
            }
            catch (Exception ex)
            {
                RzLogger.WriteLine("BACKEND - ModulesClient: " + ex.ToString());
            }
        }

        /// <summary>
        /// Delete all hue modules.
        /// </summary>
        public async void DeleteAllHue()
        {
            try
            {
                HttpResponseMessage response = await _http.GetCallAsync("Modules/DeleteAllHue");
            }
            catch (Exception ex)
            {
                RzLogger.WriteLine("BACKEND - ModulesClient: " + ex.ToString());
            }
        }

        /// <summary>
        /// Delete all chroma modules.
        /// </summary>
        public async void DeleteAllChromaEffects()
        {
            try
            {
                HttpResponseMessage response = await _http.GetCallAsync("Modules/DeleteAllChromaEffects");
            }
            catch (Exception ex)
            {
                RzLogger.WriteLine("BACKEND - ModulesClient: " + ex.ToString());
            }
        }
    }
}
