/*
 * Exposes one CharlotteCustomizeViewJP panel, built in the constructor, as a configurator plugin;
 * that same instance serves as the UI content and supplies the dispatcher, and the lifecycle hooks
 * are empty.
 */
using System.Windows.Controls;
using System.Windows.Threading;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.Configurator.Plugins;

namespace Ixtelin.Welbevia.CharlotteCustomizeViewJP
{
    public class RzCharlotteTopView : IRzConfiguratorPlugin
    {
        public RzCharlotteTopView()
        {
            _Panel = new CharlotteCustomizeViewJP();
        }
        private CharlotteCustomizeViewJP _Panel;
        public string AppPath { get; set; }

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
            // Callers use the panel's own dispatcher to marshal work onto the thread that created
            // the panel.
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
