/*
 * Registers the macro importer and the import/export manager with a SimpleInjector container as
 * singletons, so each resolve returns one shared instance.
 */
using SimpleInjector;
using SimpleInjector.Packaging;

namespace Common.ImportExport
{
    public class ImportExportPackage : IPackage
    {
        #region IPackage Implementations

        public ImportExportPackage()
        {
        }

        /// <summary>
        /// Called with the container during registration, before any of these services are
        /// resolved.
        /// </summary>
        public void RegisterServices(Container container)
        {
            container.Register<IMacroImport, MacroImporter>(Lifestyle.Singleton);
            container.Register<IImportExportManager, ImportExportManager>(Lifestyle.Singleton);
        }

        #endregion       
    }
}
