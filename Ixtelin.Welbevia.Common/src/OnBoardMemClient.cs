/*
 * Wraps the backend's OnBoardMem REST endpoints, sending every request through one
 * HttpConnectionHelper created per instance. The synchronous methods block on .Result and turn the
 * HTTP status into a bool, and DeleteProfile and ValidateMappings also catch and log any exception
 * as false. The async macro query instead returns the deserialized list on 200 OK and otherwise
 * throws an AggregateException built from the error body. Each request's raw response is logged
 * before its status is checked.
 */
using Contract.OnBoardMemLib;
using Ixtelin.Welbevia.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Net;
using System.Threading.Tasks;
using Contract.Common;

namespace Ixtelin.Welbevia.Common
{
    public class OnBoardMemClient
    {
        private HttpConnectionHelper _http;

        public OnBoardMemClient()
        {
            _http = new HttpConnectionHelper();
        }

        #region REST calls

        public bool ResetOnboardMem(long handle)
        {
            string url = String.Format("api/OnBoardMem/reset/?handle={0}", handle);
            // Blocks until the reply arrives; with no try/catch here, a failed request surfaces as
            // an AggregateException from .Result rather than as false.
            var response = _http.Client.GetAsync(url).Result;
            
            RzLogger.WriteLine(String.Format("{0}.{1}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName, System.Reflection.MethodBase.GetCurrentMethod().Name) + " Backend response: "
                + System.Environment.NewLine + response.ToString());

            // Any 2xx status counts as success; every other status returns false.
            if (response.IsSuccessStatusCode)
            {
                RzLogger.WriteLine("OnBoardMem GetByDeviceHandle Success: True");
                return true;
            }
            else
            {
                return false;
            }
        }

        public async Task<OnBoardMem> GetByDeviceHandleAsync(long handle)
        {
            return null;
        }

        public bool DeleteProfile(long handle, int slotIndex)
        {
            try
            {
                RzLogger.WriteLine("OnBoardMem DeleteProfile Called: Handle=" + handle + " slot=" + slotIndex);

                // The ixtelinID parameter is always sent with an empty value.
                string url = String.Format("api/OnBoardMem/deleteprofile/?handle={0}&index={1}&ixtelinID=", handle, slotIndex);
                // Posts no body; handle and slot travel only in the query string, e.g. handle 7
                // and slot 2 give ...?handle=7&index=2&ixtelinID=.
                var response = _http.Client.PostAsync(url, null).Result;

                RzLogger.WriteLine(String.Format("{0}.{1}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName, System.Reflection.MethodBase.GetCurrentMethod().Name) + " Backend response: "
                    + System.Environment.NewLine + response.ToString());

                if (response.IsSuccessStatusCode)
                {
                    RzLogger.WriteLine("OnBoardMem DeleteProfile Success: True ");
                    return true;
                }
                else
                {
                    RzLogger.WriteLine("OnBoardMem DeleteProfile Success: False ");
                }
            }
            catch(Exception ex)
            {
                // Network errors and timeouts land here and are reported as false, the same as a
                // non-success status.
                RzLogger.WriteLine("OnBoardMem DeleteProfile Exception occured. Message=" + ex.Message);
            }

            return false;
        }

        public async Task<List<OnBoardMacro>> GetOnBoardMacroProfileListAsync(Device device)
        {
            string url = String.Format("api/OnBoardMem/getmacroprofiles");
            var response = await _http.Client.GetAsync(url);

            RzLogger.WriteLine(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, response.ToString());

            // Only 200 OK deserializes a list; other 2xx codes such as 204 fall into the error
            // branch.
            if (response.StatusCode == HttpStatusCode.OK)
            {
                var result = await response.Content.ReadAsAsync<List<OnBoardMacro>>();
                return result;
            }
            else
            {
                // The error body is read as a list of messages; if it deserializes to null, the
                // status name alone is used, e.g. "NotFound", and each message becomes one inner
                // exception.
                var failureResult = await response.Content.ReadAsAsync<List<String>>() ?? new List<String> { response.StatusCode.ToString() };
                throw new AggregateException(failureResult.Select(e => new Exception(e)));
            }
        }

        public bool ValidateMappings(Profile profile)
        {
            try
            {
                // A null profile throws here, inside the try, and so yields false rather than an
                // exception.
                RzLogger.WriteLine("OnBoardMem ValidateMappings Called: Profile ID =" + profile.ProfileId);

                string url = String.Format("api/OnBoardMem/validatemappings/?handle={0}", profile.Device.Handle);
                // The profile is serialized with the protobuf formatter rather than JSON, and the
                // device handle for the query string is taken from the profile itself.
                var response = _http.Client.PostAsync<Profile>(url, profile, new WebApiContrib.Formatting.ProtoBufFormatter()).Result;

                RzLogger.WriteLine(String.Format("{0}.{1}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName, System.Reflection.MethodBase.GetCurrentMethod().Name) + " Backend response: "
                    + System.Environment.NewLine + response.ToString());

                if (response.IsSuccessStatusCode)
                {
                    RzLogger.WriteLine("OnBoardMem ValidateMappings Success: True ");
                    return true;
                }
                else
                {
                    RzLogger.WriteLine("OnBoardMem ValidateMappings Success: False ");
                }
            }
            catch (Exception ex)
            {
                RzLogger.WriteLine("OnBoardMem ValidateMappings Exception occured. Message=" + ex.Message);
            }

            return false;
        }

        #endregion
    }
}
