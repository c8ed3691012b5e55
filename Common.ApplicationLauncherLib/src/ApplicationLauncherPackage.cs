/*
 * Registers the launch-group list and the launcher as container singletons, so every
 * IRegisterLaunchGroup consumer shares one launcher and one list.
 */
using Common.DeviceCallbacks;

using SimpleInjector;
using SimpleInjector.Packaging;


namespace Common.ApplicationLauncherLib
{
  public class ApplicationLauncherPackage : IPackage
  {
    public void RegisterServices(Container container)
    {
      container.Register<GlobalLaunchProgramList>(Lifestyle.Singleton);
      container.Register<IRegisterLaunchGroup, ApplicationLauncher>(Lifestyle.Singleton);
    }
  }
}
