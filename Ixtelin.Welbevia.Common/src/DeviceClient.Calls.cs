using Contract.Common;
using System.Collections.Generic;

namespace Ixtelin.Welbevia.Common
{
    /// <summary>The connected devices as the service lists them (api/Device/GetAll, GetCount).</summary>
    public static partial class DeviceClient
    {
        /// <summary>How many devices the service has; 0 when it cannot be asked.</summary>
        public static int DeviceCount()
        {
            return HttpConnectionHelper.RunSync(() => _http.GetValueAsync("api/Device/GetCount", 0));
        }

        /// <summary>The connected devices; empty when the service cannot be asked.</summary>
        public static List<Device> GetAll()
        {
            return HttpConnectionHelper.RunSync(() => _http.GetAsync<List<Device>>("api/Device/GetAll")) ?? new List<Device>();
        }
    }
}
