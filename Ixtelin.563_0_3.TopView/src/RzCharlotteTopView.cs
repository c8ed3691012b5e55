/*
 * Wraps one WPF panel as a configurator plugin: the constructor builds it once, the UI getter
 * returns that same instance, and its dispatcher is exposed for work on the panel's thread.
 */
using System.Windows.Controls;
using System.Windows.Threading;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.Configurator.Plugins;

namespace Ixtelin.Welbevia.CharlotteCustomizeViewGerman
{
    public class RzCharlotteTopView : IRzConfiguratorPlugin
    {
        private CharlotteCustomizeViewGerman _Panel;

        public string AppPath { get; set; }

        public RzCharlotteTopView()
        {
            _Panel = new CharlotteCustomizeViewGerman();
        }

        public UserControl GetUiContent()
        {
            return _Panel;
        }

        public ICustomizeView GetCustomizeView()
        {
            // No customize view is offered, so callers always receive null.
            return null;
        }

        public Dispatcher GetDispatcher()
        {
            return _Panel.Dispatcher;
        }

        /// <summary>
        /// Start, stop and state-change notifications are accepted but ignored.
        /// </summary>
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
