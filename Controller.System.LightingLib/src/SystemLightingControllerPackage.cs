/*
 * SimpleInjector package that maps ICommandFactory<SystemLightingCommandFactory> to the concrete
 * factory, so the controller's constructor can receive it.
 */
using Common.Configurator;
using SimpleInjector;
using SimpleInjector.Packaging;

namespace Controller.System.LightingLib
{
	public class SystemLightingControllerPackage : IPackage
	{
		public void RegisterServices(Container container)
		{
			container.Register<ICommandFactory<SystemLightingCommandFactory>, SystemLightingCommandFactory>();
		}
	}
}
