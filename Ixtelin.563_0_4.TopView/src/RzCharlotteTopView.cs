/*
 * Wraps one CharlotteCustomizeViewFrench panel, built in the constructor, as a configurator plugin
 * whose UI content and dispatcher both come from that panel.
 */
using System.Windows;
using System.Windows.Controls;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.Configurator.Plugins;
using System.Windows.Threading;

namespace Ixtelin.Welbevia.CharlotteCustomizeViewFrench
{
    public class RzCharlotteTopView : IRzConfiguratorPlugin
    {
        private CharlotteCustomizeViewFrench _Panel;

        public RzCharlotteTopView()
        {
            _Panel = new CharlotteCustomizeViewFrench();
        }

        public string AppPath { get; set; }

        /// <summary>
        /// Returns the same panel instance on every call rather than a new control.
        /// </summary>
        public UserControl GetUiContent()
        {
            return _Panel;
        }

        public ICustomizeView GetCustomizeView()
        {
            return null;
        }

        /// <summary>
        /// Work queued through this dispatcher runs on the thread that constructed the panel.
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

        public void OnPluginStateChanged(bool isMaximized, TabControl objtab)
        {
        }
    }
}
