using SimpleInjector;
using SimpleInjector.Packaging;
namespace Common.KeyboardKeysLib
{
    /// <summary>
    /// Registers this lib with a SimpleInjector container.
    /// </summary>
    public class KeyboardKeysPackage : IPackage
    {
        #region Public methods

        public void RegisterServices(Container container)
        {
            // Singleton means one KeyboardKeys, and therefore one native wrapper, for the whole
            // container.
            container.Register<IKeyboardKeys, KeyboardKeys>(Lifestyle.Singleton);
        }

        #endregion
    }
}
