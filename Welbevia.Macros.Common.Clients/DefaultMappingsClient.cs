using Contract.DefaultMappingsLib;
using Ixtelin.Welbevia.Common;

namespace Welbevia.Macros.Common.Clients
{
    /// <summary>
    /// A device's shipped (default) mappings, read at once (api/DefaultMappings/getbydevicehandle),
    /// as the macro module needs them while it builds its lists.
    /// </summary>
    public class DefaultMappingsClient
    {
        private readonly HttpConnectionHelper http = new HttpConnectionHelper();

        /// <summary>The device's default mappings; null when the service has none for the handle.</summary>
        public DefaultMappings GetByDeviceHandle(long handle)
        {
            return HttpConnectionHelper.RunSync(() => http.GetByDeviceHandleAsync<DefaultMappings>("DefaultMappings", handle));
        }
    }
}
