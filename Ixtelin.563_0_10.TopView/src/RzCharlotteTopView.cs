/*
 * Plugs one WPF panel into the configurator host. The panel is created once in the constructor,
 * and that same instance is returned as the UI content and supplies the dispatcher. No customize
 * view is offered, and the lifecycle callbacks do nothing.
 */
using System.Windows.Controls;
using System.Windows.Threading;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.Configurator.Plugins;

namespace Ixtelin.Welbevia.CharlotteCustomizeViewCHT
{
    public class RzCharlotteTopView : IRzConfiguratorPlugin
    {
        private CharlotteCustomizeViewCHT _Panel;

        public string AppPath { get; set; }

        public RzCharlotteTopView()
        {
            _Panel = new CharlotteCustomizeViewCHT();
        }

        public UserControl GetUiContent()
        {
            return _Panel;
        }

        /// <summary>
        /// Returns null, so callers must handle the absence of a customize view.
        /// </summary>
        public ICustomizeView GetCustomizeView()
        {
            return null;
        }

        /// <summary>
        /// This is the dispatcher of the thread that constructed the plugin, because the panel is
        /// created in the constructor.
        /// </summary>
        public Dispatcher GetDispatcher()
        {
            return _Panel.Dispatcher;
        }

        public void OnPluginStart()
        {

        }

        public void OnPluginStop()
        {
            
        }

        public void OnPluginStateChanged(bool isMaximized,TabControl objtab)
        {
            
        }
    }
}
