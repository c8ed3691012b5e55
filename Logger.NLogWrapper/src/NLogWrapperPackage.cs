/*
 * Registers NLogWrapper in a SimpleInjector container as one singleton ITextLogger shared by all
 * resolvers.
 */
using SimpleInjector;
using SimpleInjector.Packaging;

namespace Logger.NLogWrapper
{
    public class NLogWrapperPackage : IPackage
    {
        public void RegisterServices(Container container)
        {
            container.Register<Common.Internal.ITextLogger, NLogWrapper>(Lifestyle.Singleton);
        }
    }
}
