/*
 * Client for the backend's profile endpoints: reading the active profile or all profiles of a
 * device by handle, and saving a profile by PUT. The two reads return deserialized content only on
 * 200 OK and otherwise throw an AggregateException whose inner exceptions carry the server's error
 * messages. A successful save also registers the profile's device through BrisaRiaClientUI on a
 * pool thread, and a failure there is only logged.
 */
using Contract.Central;
using Contract.Common;
using Ixtelin.Welbevia.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace Ixtelin.Welbevia.Common
{
    public partial class ProfileControllerClient
    {
        private HttpConnectionHelper _http;

        public ProfileControllerClient()
        {
            _http = new HttpConnectionHelper();
        }

        #region Profile

        public async Task<Profile> GetActiveProfileByDeviceHandleAsync(long handle)
        {
            string url = String.Format("api/profile/getbydevicehandle?handle={0}", handle);
            var response = await _http.Client.GetAsync(url);

            RzLogger.WriteLine(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, response.ToString());

            if (response.StatusCode == HttpStatusCode.OK)
            {
                var result = await response.Content.ReadAsAsync<Profile>();
                return result;
            }
            else
            {
                // If the error body deserializes to null, the status name such as "BadRequest"
                // becomes the only message; a body that is not a string list makes ReadAsAsync
                // itself throw.
                var failureResult = await response.Content.ReadAsAsync<List<String>>() ?? new List<String> { response.StatusCode.ToString() };
                throw new AggregateException(failureResult.Select(e => new Exception(e)));
            }
        }

        public async Task<List<Profile>> GetProfilesByDeviceHandleAsync(long handle)
        {
            string url = String.Format("api/profile/getprofilesbydevicehandle?handle={0}", handle);
            var response = await _http.Client.GetAsync(url);
            
            RzLogger.WriteLine(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, response.ToString());

            if (response.StatusCode == HttpStatusCode.OK)
            {
                var result = await response.Content.ReadAsAsync<List<Profile>>();
                return result;
            }
            else
            {
                var failureResult = await response.Content.ReadAsAsync<List<String>>() ?? new List<String> { response.StatusCode.ToString() };
                throw new AggregateException(failureResult.Select(e => new Exception(e)));
            }
        }

        public async Task<bool> SetAsync(Profile item)
        {
            string url = "api/profile/putbyfeature";
            // The continuation logs the raw response; reading t.Result rethrows a failed PUT as an
            // AggregateException, and ConfigureAwait(false) lets the rest of the method run off
            // the caller's context.
            var response = await _http.Client.PutAsJsonAsync(url, item).ContinueWith(t => { RzLogger.WriteLine(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, t.Result.ToString()); return t.Result; }).ConfigureAwait(false);


            RzLogger.WriteLine("ProfileControllerClient.SetAsync ==> " + response.ToString());

            // Both 200 OK and 206 PartialContent register the device and return true; any other
            // status returns false without registering.
            if (response.StatusCode == HttpStatusCode.OK)
            {
                try
                {
                    // RegisterDevice runs on a pool thread; its exceptions are caught and logged
                    // and never change the true result.
                    await Task.Run(() => BrisaRiaClientUI.Instance().RegisterDevice(item.Device));
                }
                catch (Exception ex)
                {
                    RzLogger.WriteLine("ProfileControllerClient.SetAsync ==> RegisterDevice: " + ex);
                }

                return true;
            }
            else if (response.StatusCode == HttpStatusCode.PartialContent)
            {
                try
                {
                    await Task.Run(() => BrisaRiaClientUI.Instance().RegisterDevice(item.Device));
                }
                catch (Exception ex)
                {
                    RzLogger.WriteLine("ProfileControllerClient.SetAsync ==> RegisterDevice: " + ex);
                }

                return true;
            }

            return false;
        }
        #endregion
    }
}
