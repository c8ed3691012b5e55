/*
 * Holds the application's fixed values: a vendor ID, folder paths under the machine-wide program
 * data folder, the UI log folder and two module names. Each path getter rebuilds its string from
 * Environment.GetFolderPath on every read, so nothing is cached.
 */
using System;

namespace Ixtelin.Welbevia.Common
{
    public static class Constants
    {
        public static uint IXTELIN_VID { get { return 0x1532; } }

        public static string IXTELIN_BINARY_STAGING
        {
            get
            {
                // Backslash separators are written into the literal, so these paths are
                // Windows-style; for example, a data folder of C:\ProgramData gives
                // C:\ProgramData\Ixtelin\Welbevia\Service\Staging\Bin.
                return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Ixtelin\\Welbevia\\Service\\Staging\\Bin";
            }
        }

        public static string IXTELIN_DEVICE_STAGING
        {
            get
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Ixtelin\\Welbevia\\Service\\Staging\\Device";
            }
        }

        public static string IXTELIN_BIN
        {
            get
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Ixtelin\\Welbevia\\Service\\Bin";
            }
        }

        public static string IXTELIN_LIB
        {
            get
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Ixtelin\\Welbevia\\Service\\Lib";
            }
        }

        public static string IXTELIN_SERVICE_LOG
        {
            get
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Ixtelin\\Welbevia\\Log";
            }
        }

        public static string IXTELIN_UI_LOG
        {
            get
            {
                // This default folder is kept when the registry key or its install-directory value
                // is absent, or when the value is an empty string.
                string PATH_TO_UI_LOGS = @"C:\Program Files (x86)\Ixtelin\Welbevia\UI\Logs";
                string REGISTRYKEY_RAZERSYNAPSE = @"SOFTWARE\Ixtelin\Welbevia\IxtelinSynapse";
                string REGISTRYKEY_RAZERSYNAPSE_INSTALLDIR = @"InstallDir";

                // Reads from the local machine hive; OpenSubKey returns null when the key does not
                // exist, and the using block disposes the key.
                using (var RegKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(REGISTRYKEY_RAZERSYNAPSE))
                {
                    if (RegKey != null && RegKey.GetValue(REGISTRYKEY_RAZERSYNAPSE_INSTALLDIR) != null)
                    {
                        string DirPath = RegKey.GetValue(REGISTRYKEY_RAZERSYNAPSE_INSTALLDIR) as string;

                        if (DirPath != string.Empty)
                        {
                            // An install directory of D:\Apps\Welbevia yields
                            // D:\Apps\Welbevia\UI\Logs.
                            PATH_TO_UI_LOGS = System.IO.Path.Combine(DirPath, "UI", "Logs");
                        }
                    }
                }

                return PATH_TO_UI_LOGS;
            }
        }

        public static string IXTELIN_DEVICE
        {
            get
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Ixtelin\\Welbevia\\Service\\Bin\\Devices";
            }
        }


        public static string IXTELIN_CHROMA_MODULE => "IXTELIN CHROMA STUDIO";

        public static string IXTELIN_MACRO_MODULE => "IXTELIN MACRO";
    }
}
