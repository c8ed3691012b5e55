/*
 * Wraps one CharlotteCustomizeViewEnglishUK panel as a configurator plugin, giving the host that
 * panel as its UI and its dispatcher, with no customize view and empty lifecycle callbacks.
 */
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.Configurator.Plugins;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Ixtelin.Welbevia.CharlotteCustomizeViewEnglishUK
{
    public class RzCharlotteTopView : IRzConfiguratorPlugin
    {
        private CharlotteCustomizeViewEnglishUK _Panel;

        public string AppPath { get; set; }

        public RzCharlotteTopView()
        {
            // Built once here, so GetUiContent and GetDispatcher return this same panel and the
            // dispatcher of the thread that constructed the plugin.
            _Panel = new CharlotteCustomizeViewEnglishUK();   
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
