// Stand-in for Ixtelin.ServiceClientBase.BrisaRiaProperties (vendor client library, not in the
// repo): the product name the service registers for updates and the updater's folder. Here that
// folder is also the local update server: Manifests\*.xml are the modules it offers and
// Products\<product>.xml the installed modules registered by the installer (073 ManifestRegistration).
using System;
using System.IO;

namespace Ixtelin.ServiceClientBase
{
    public static class BrisaRiaProperties
    {
        /// <summary>
        /// The product id the service, the UI and the installer all register under.
        /// </summary>
        public static string ProjectName => "Emily3";

        /// <summary>
        /// The updater's folder: %ProgramData%\Ixtelin\Updater, or the folder named by the
        /// environment variable IXTELIN_UPDATE_PATH.
        /// </summary>
        public static string UpdatePath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("IXTELIN_UPDATE_PATH");
                return string.IsNullOrEmpty(path)
                    ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Ixtelin", "Updater")
                    : path;
            }
        }
    }
}
