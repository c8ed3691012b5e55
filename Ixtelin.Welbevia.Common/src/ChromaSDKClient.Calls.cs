using Contract.ChromaSDKLib;
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace Ixtelin.Welbevia.Common
{
    /// <summary>The Chroma SDK app list calls on api/ChromaSDK.</summary>
    public partial class ChromaSDKClient
    {
        /// <summary>The Chroma SDK state and its apps (getchromasdk); null when the call fails.</summary>
        public ChromaSDK GetListSync()
        {
            return HttpConnectionHelper.RunSync(() => _http.GetAsync<ChromaSDK>("api/ChromaSDK/getchromasdk"));
        }

        /// <summary>Turns one app's Chroma SDK access on or off (setappstate).</summary>
        public bool SetAppState(string applicationId, bool state)
        {
            string url = "api/ChromaSDK/setappstate?applicationId=" + Uri.EscapeDataString(applicationId ?? string.Empty) + "&state=" + state;
            return HttpConnectionHelper.RunSync(() => _http.SendAsync(HttpMethod.Post, url, null));
        }

        /// <summary>The apps in priority order (setapplist).</summary>
        public bool SetAppList(List<string> applicationIds)
        {
            return HttpConnectionHelper.RunSync(() => _http.SendAsync(HttpMethod.Post, "api/ChromaSDK/setapplist", applicationIds));
        }
    }
}
