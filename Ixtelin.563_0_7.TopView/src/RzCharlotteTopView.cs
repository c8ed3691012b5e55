/*
 * Exposes one CharlotteCustomizeViewNordic panel, built once at construction, as a configurator
 * plugin; UI content and dispatcher both come from that panel, no customize view is offered, and
 * the lifecycle hooks do nothing.
 */
using System.Windows.Controls;
using System.Windows.Threading;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.Configurator.Plugins;

namespace Ixtelin.Welbevia.CharlotteCustomizeViewNordic
{
    public class RzCharlotteTopView : IRzConfiguratorPlugin
    {
        private CharlotteCustomizeViewNordic _Panel;

        public string AppPath { get; set; }

        public RzCharlotteTopView()
        {
            // The panel's Dispatcher is bound to the thread running this constructor.
            _Panel = new CharlotteCustomizeViewNordic();
        }

        public UserControl GetUiContent()
        {
            return _Panel;
        }

        public ICustomizeView GetCustomizeView()
        {
            return null;
        }

        public Dispatcher GetDispatcher()
        {
            return _Panel.Dispatcher;
        }

        public void OnPluginStart() { }

        public void OnPluginStop() { }

        public void OnPluginStateChanged(bool isMaximized, TabControl objtab) { }
    }
}
