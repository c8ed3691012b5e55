namespace Common.LightingLib
{
    using SimpleInjector;
    using SimpleInjector.Packaging;

    /// <summary>
    /// The lighting Effect pacakage implementation class.
    /// </summary>
    public class LightingPackage : IPackage
    {
        /// <summary>
        /// Registers the service in the current container.
        /// </summary>
        /// <param name="container">The container.</param>
        public void RegisterServices(Container container)
        {
            // One shared instance serves all callers, and every method empties and reuses the same
            // temp folder, so calls that overlap can overwrite each other's files.
            container.Register<ILightPackManager, LightPackManager>(Lifestyle.Singleton);
        }
    }
}
