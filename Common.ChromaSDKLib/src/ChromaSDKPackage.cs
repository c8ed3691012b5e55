/*
 * Container package whose registration step adds no services at all.
 */
using SimpleInjector;
using SimpleInjector.Packaging;

namespace Common.ChromaSDKLib
{
    public class ChromaSDKPackage : IPackage
    {
        public void RegisterServices(Container container)
        {
        }
    }
}
