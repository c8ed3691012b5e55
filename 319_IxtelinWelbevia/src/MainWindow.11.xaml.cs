#define ASSIGNABLE_SETTINGS
using Newtonsoft.Json;
using Ixtelin.Welbevia.AccountManagerClient;
using Ixtelin.Welbevia.AppWindows;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.Configurator.Common.Define;
using Ixtelin.Welbevia.Configurator.Common.Interface;
using Ixtelin.Welbevia.Configurator.Common.Lib;
using Ixtelin.Welbevia.Configurator.Configuration;
using Ixtelin.Welbevia.Configurator.Core;
using Ixtelin.Welbevia.Configurator.Plugins;
using Ixtelin.Welbevia.DynamicTabMenu.Widgets.Wpf;
using Ixtelin.Welbevia.Logging;
using Ixtelin.Welbevia.Macro.Common;
using Ixtelin.Welbevia.Macro.Common.Interface;
using Ixtelin.Welbevia.Model;
using Ixtelin.Welbevia.PowerSwitch;
using Ixtelin.Welbevia.Properties;
using Ixtelin.Welbevia.IxtelinBasilisk;
using Ixtelin.Welbevia.BrisaRia.Model;
using Ixtelin.Welbevia.BrisaRia.Service;
using Ixtelin.Welbevia.IxtelinMamba;
using Ixtelin.Welbevia.Resources.Strings;
using Ixtelin.Welbevia.SettingsViewModel;
using Ixtelin.Welbevia.SettingsViewModel.ItemComponent;
using Ixtelin.Welbevia.SettingsViewModel.SetAccount;
using Ixtelin.Welbevia.SlideInMenuModel;
using Ixtelin.Welbevia.SlideInMenuViewModel;
using Ixtelin.Welbevia.Update.Common.Lib;
using Ixtelin.Welbevia.Update.Streaming.Define;
using Ixtelin.Welbevia.Update.Streaming.Lib;
using Ixtelin.Welbevia.ViewModelCommon;
using Ixtelin.Welbevia.ViewModelCommon.Base;
using Ixtelin.Welbevia.ViewModelCommon.Utils;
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
        /// Mirrors the Win32 MINMAXINFO layout field for field, so sequential layout and this
        /// member order must stay as they are for the struct to marshal correctly.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct MINMAXINFO
        {
            /// <summary>
            /// Reserved by Windows and not read; it still has to occupy the first slot so the later
            /// points land at the right offsets.
            /// </summary>
            public MainWindow.POINT ptReserved;

            /// <summary>
            /// Size used when the window is maximized, in device pixels rather than WPF units.
            /// </summary>
            public MainWindow.POINT ptMaxSize;

            public MainWindow.POINT ptMaxPosition;

            /// <summary>
            /// Smallest and largest sizes the user can drag the window to.
            /// </summary>
            public MainWindow.POINT ptMinTrackSize;

            public MainWindow.POINT ptMaxTrackSize;
        }
    }
}
