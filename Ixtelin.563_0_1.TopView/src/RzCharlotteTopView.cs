/*
 * Exposes one CharlotteCustomizeView panel as a configurator plugin: the constructor builds the
 * panel once, it is returned as the UI content, and its dispatcher is handed to callers.
 */
using System.Windows.Controls;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.Configurator.Plugins;


namespace Ixtelin.Welbevia.CharlotteCustomizeView
{
    public class RzCharlotteTopView : IRzConfiguratorPlugin
    {
        private CharlotteCustomizeView _Panel;

        public string AppPath { get; set; }

        public RzCharlotteTopView()
        {
            // Built eagerly, so GetUiContent and GetDispatcher share one instance and never see
            // null.
            _Panel = new CharlotteCustomizeView();
        }

        public System.Windows.Controls.UserControl GetUiContent()
        {
            return _Panel;
        }

        public ICustomizeView GetCustomizeView()
        {
            return null;
        }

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

        public void OnPluginStateChanged(bool isMaximized, TabControl objtab)
        {
        }
    }
}
