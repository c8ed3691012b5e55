/*
 * Registers the text block list and the handler as container singletons, so each
 * IRegisterTextBlockGroup resolves to one handler sharing one list.
 */
using SimpleInjector;
using SimpleInjector.Packaging;
using Common.DeviceCallbacks;

namespace Common.TextBlockHandlerLib
{
    public class TextBlockHandlerPackage : IPackage
    {
        public void RegisterServices(Container container)
        {
            container.Register<GlobalTextBlockList>(Lifestyle.Singleton);
            container.Register<IRegisterTextBlockGroup, TextBlockHandler>(Lifestyle.Singleton);
        }
    }
}
