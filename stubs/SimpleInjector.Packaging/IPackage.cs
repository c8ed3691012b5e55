// Stand-in for SimpleInjector.Packaging (not served by the registry): the package contract that
// each plug-in assembly exports.
namespace SimpleInjector.Packaging
{
    public interface IPackage
    {
        void RegisterServices(Container container);
    }
}
