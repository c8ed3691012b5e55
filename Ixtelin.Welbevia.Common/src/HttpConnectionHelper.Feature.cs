using Ixtelin.Welbevia.Logging;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace Ixtelin.Welbevia.Common
{
    /// <summary>
    /// The service calls the feature clients share. The service's feature controllers answer
    /// api/{controller}/getbydevicehandle?handle=N with the device's feature and take a changed
    /// feature at api/{controller}/putbyfeature (PUT, the feature in the body); other actions are
    /// reached by their route. Bodies go as JSON; answers are read in the format the service chose.
    /// A failed call is logged and gives null (reads) or false (writes); nothing throws.
    /// </summary>
    public partial class HttpConnectionHelper
    {
        public const string GetByDeviceHandleAction = "getbydevicehandle";
        public const string PutByFeatureAction = "putbyfeature";

        /// <summary>"api/{controller}/getbydevicehandle?handle={handle}".</summary>
        public static string FeatureUrl(string controller, long handle)
        {
            return "api/" + controller + "/" + GetByDeviceHandleAction + "?handle=" + handle;
        }

        public Task<T> GetByDeviceHandleAsync<T>(string controller, long handle) where T : class
        {
            return GetAsync<T>(FeatureUrl(controller, handle));
        }

        public Task<bool> PutByFeatureAsync(string controller, object feature)
        {
            return SendAsync(HttpMethod.Put, "api/" + controller + "/" + PutByFeatureAction, feature);
        }

        /// <summary>GET of a relative address; the answer as T, or null.</summary>
        public async Task<T> GetAsync<T>(string url) where T : class
        {
            try
            {
                HttpResponseMessage response = await CentralHttpClient.GetAsync(url).ConfigureAwait(false);
                if (response.IsSuccessStatusCode)
                {
                    return await response.GetItemAsync<T>().ConfigureAwait(false);
                }
                await LogFailureAsync("GET " + url, response).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                RzLogger.WriteLine("HttpConnectionHelper GET " + url, e.Message);
            }
            return null;
        }

        /// <summary>GET of a value answer (a count, a number); the fallback when the call fails.</summary>
        public async Task<T> GetValueAsync<T>(string url, T fallback) where T : struct
        {
            try
            {
                HttpResponseMessage response = await CentralHttpClient.GetAsync(url).ConfigureAwait(false);
                if (response.IsSuccessStatusCode)
                {
                    return await response.GetItemAsync<T>().ConfigureAwait(false);
                }
                await LogFailureAsync("GET " + url, response).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                RzLogger.WriteLine("HttpConnectionHelper GET " + url, e.Message);
            }
            return fallback;
        }

        /// <summary>
        /// A call with an optional JSON body whose answer is the service's success flag: true for a
        /// success status, unless the service answered the value false.
        /// </summary>
        public async Task<bool> SendAsync(HttpMethod method, string url, object body)
        {
            try
            {
                HttpResponseMessage response = await SendRequestAsync(method, url, body).ConfigureAwait(false);
                if (!response.IsSuccessStatusCode)
                {
                    await LogFailureAsync(method + " " + url, response).ConfigureAwait(false);
                    return false;
                }
                string text = response.Content == null ? string.Empty : await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                return !string.Equals(text.Trim(), "false", StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception e)
            {
                RzLogger.WriteLine("HttpConnectionHelper " + method + " " + url, e.Message);
                return false;
            }
        }

        /// <summary>A call with an optional JSON body whose answer is read as T; null when it fails.</summary>
        public async Task<T> SendAsync<T>(HttpMethod method, string url, object body) where T : class
        {
            try
            {
                HttpResponseMessage response = await SendRequestAsync(method, url, body).ConfigureAwait(false);
                if (response.IsSuccessStatusCode)
                {
                    return await response.GetItemAsync<T>().ConfigureAwait(false);
                }
                await LogFailureAsync(method + " " + url, response).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                RzLogger.WriteLine("HttpConnectionHelper " + method + " " + url, e.Message);
            }
            return null;
        }

        /// <summary>A call with an optional JSON body whose answer is a value (an enum, a number); the fallback when it fails.</summary>
        public async Task<T> SendValueAsync<T>(HttpMethod method, string url, object body, T fallback) where T : struct
        {
            try
            {
                HttpResponseMessage response = await SendRequestAsync(method, url, body).ConfigureAwait(false);
                if (response.IsSuccessStatusCode)
                {
                    return await response.GetItemAsync<T>().ConfigureAwait(false);
                }
                await LogFailureAsync(method + " " + url, response).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                RzLogger.WriteLine("HttpConnectionHelper " + method + " " + url, e.Message);
            }
            return fallback;
        }

        /// <summary>
        /// Runs a service call to its end for a caller that needs the answer at once. The call runs
        /// on the thread pool, so a caller on the UI thread does not deadlock on its own context.
        /// </summary>
        public static T RunSync<T>(Func<Task<T>> call)
        {
            return Task.Run(call).GetAwaiter().GetResult();
        }

        /// <summary>Logs a call the service refused, with the status and the service's message.</summary>
        private static async Task LogFailureAsync(string call, HttpResponseMessage response)
        {
            string text = string.Empty;
            try
            {
                text = response.Content == null ? string.Empty : await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            }
            catch (Exception)
            {
                // the status alone is logged
            }
            RzLogger.WriteLine("HttpConnectionHelper " + call, (int)response.StatusCode + " " + response.StatusCode + " " + text);
        }

        private Task<HttpResponseMessage> SendRequestAsync(HttpMethod method, string url, object body)
        {
            var request = new HttpRequestMessage(method, url);
            if (body != null)
            {
                request.Content = JSON_EncodedContent(body);
            }
            else if (method != HttpMethod.Get && method != HttpMethod.Delete)
            {
                request.Content = new StringContent(string.Empty);
            }
            return CentralHttpClient.SendAsync(request);
        }
    }
}
