/*
 * Registers this hub's services in a SimpleInjector container: a singleton client list, plus one
 * singleton ApplicationEventsManager that also serves five handler interfaces.
 */
using Common.Internal;
using Common.TextBlockHandlerLib;
using Common.AccelerationLib;
using Common.ForegroundWindowHandlerLib;
using SimpleInjector;
using SimpleInjector.Packaging;
using Common.OTFMacoRecorderLib;
using Common.DisplaySettingHandlerLib;
namespace Hub.ApplicationEvents
{
    public class ApplicationEventsHubPackage : IPackage
    {
        public void RegisterServices(Container container)
        {
            container.Register<IThreadSafeList<ApplicationEventsClient>, ApplicationEventsClientList>(Lifestyle.Singleton);
            // One registration added under each interface makes all six service types resolve to
            // the same instance; a separate Singleton registration per interface would create a
            // separate manager for each.
            var reg = Lifestyle.Singleton.CreateRegistration<ApplicationEventsManager>(container);
            container.AddRegistration(typeof(IApplicationEventsManager), reg);
            container.AddRegistration(typeof(ITextBlockEventImpl), reg);
            container.AddRegistration(typeof(IAccelerationEventImpl), reg);
            container.AddRegistration(typeof(IGetForegroundWindowImpl), reg);
            container.AddRegistration(typeof(IOTFMacroRecorderImpl), reg);
            container.AddRegistration(typeof(IGetDisplaySettingImpl), reg);
        }
    }
}
