/*
 * Registers FeatureModeEvents as the container's singleton for IFeatureModeEvents, so all raisers
 * and subscribers share one set of events.
 */
using SimpleInjector;
using SimpleInjector.Packaging;

namespace Common.Feature.ModeLib
{
    public class FeatureModeEventsPackage : IPackage
    {
        public void RegisterServices(Container container)
        {
            container.Register<IFeatureModeEvents, FeatureModeEvents>(Lifestyle.Singleton);
        }
    }
}
