/*
 * Declares a managed copy of the Win32 MINMAXINFO structure as a type nested in MainWindow. It
 * carries the maximized size and position and the minimum and maximum tracking sizes.
 */
#define ASSIGNABLE_SETTINGS
using Newtonsoft.Json;
using Ixtelin.Welbevia.AppWindows;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.Configurator.Plugins;
using Ixtelin.Welbevia.Logging;
using Ixtelin.Welbevia.Model;
using Ixtelin.Welbevia.Properties;
using Ixtelin.Welbevia.SettingsViewModel;
using Ixtelin.Welbevia.ViewModelCommon;
using System.IO.Pipes;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using System.Windows.Threading;

namespace Ixtelin.Welbevia
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Sequential layout keeps the five fields in the order declared, matching the native
        /// structure. Reordering them would misread the marshaled data.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct MINMAXINFO
        {
            public MainWindow.POINT ptReserved;

            public MainWindow.POINT ptMaxSize;

            public MainWindow.POINT ptMaxPosition;

            public MainWindow.POINT ptMinTrackSize;

            public MainWindow.POINT ptMaxTrackSize;
        }
    }
}
