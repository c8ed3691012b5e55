/*
 * Registers MappingsCommandFactory as the ICommandFactory that MappingsController's constructor
 * asks for.
 */
using Common.Configurator;
using SimpleInjector;
using SimpleInjector.Packaging;

namespace Controller.MappingsLib
{
	public class MappingsControllerPackage : IPackage
	{
		public void RegisterServices(Container container)
		{
			container.Register<ICommandFactory<MappingsCommandFactory>, MappingsCommandFactory>();
		}
	}
}
