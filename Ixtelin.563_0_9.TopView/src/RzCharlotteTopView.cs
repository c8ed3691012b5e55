/*
 * Wraps one panel, created in the constructor, as a configurator plugin: the host gets that panel
 * as UI content and its dispatcher, no customize view, and lifecycle callbacks that do nothing.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Ixtelin.Welbevia.Configurator.Plugins;
using Ixtelin.Welbevia.Common;

namespace Ixtelin.Welbevia.CharlotteCustomizeViewKOR
{
    public class RzCharlotteTopView : IRzConfiguratorPlugin
    {
        /// <summary>
        /// The same instance is returned on every GetUiContent call.
        /// </summary>
        private CharlotteCustomizeViewKOR _Panel;

        public string AppPath { get; set; }

        public RzCharlotteTopView()
        {
            _Panel = new CharlotteCustomizeViewKOR();
        }

        public System.Windows.Controls.UserControl GetUiContent()
        {
            return _Panel;
        }

        public ICustomizeView GetCustomizeView()
        {
            return null;
        }

        /// <summary>
        /// WPF ties the panel to the thread that ran the constructor, so code touching it should go
        /// through this dispatcher.
        /// </summary>
        public System.Windows.Threading.Dispatcher GetDispatcher()
        {
            return _Panel.Dispatcher;
        }

        public void OnPluginStart()
        {
        }

        public void OnPluginStop()
        {
        }

        public void OnPluginStateChanged(bool isMaximized, System.Windows.Controls.TabControl objtab)
        {
        }
    }
}
