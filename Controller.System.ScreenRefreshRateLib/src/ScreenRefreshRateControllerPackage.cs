/*
 * Registers the screen refresh rate command factory with the SimpleInjector container as
 * ICommandFactory<ScreenRefreshRateCommandFactory>, the type the controller's constructor asks
 * for, using the container's default transient lifestyle.
 */
using Common.Configurator;
using SimpleInjector;
using SimpleInjector.Advanced;
using SimpleInjector.Packaging;
using Controller.System.ScreenRefreshRateLib;
using Contract.System.ScreenRefreshRateLib;

namespace Controller.System.ScreenRefreshRateLib
{
    public class ScreenRefreshRateControllerPackage : IPackage
    {
        public void RegisterServices(Container container)
        {
            container.Register<ICommandFactory<ScreenRefreshRateCommandFactory>, ScreenRefreshRateCommandFactory>();
        }
    }

}
