/*
 * Keeps InterDeviceGroup entries in a ThreadSafeList built with the injected logger, under the
 * fixed name "GlobalInterDeviceList".
 */
using Common.Internal;
using Contract.MappingsLib;
using System.Collections.Concurrent;

namespace Common.InterDeviceHandlerLib
{
    public class GlobalInterDeviceList : ThreadSafeList<InterDeviceGroup>
    {
        public GlobalInterDeviceList(ITextLogger logger)
            : base(logger)
        {
        }

        protected override string Name => "GlobalInterDeviceList";
    }
}
