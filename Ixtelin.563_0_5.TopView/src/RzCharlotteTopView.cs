/*
 * Exposes one CharlotteCustomizeViewRussian panel, built in the constructor, to a configurator
 * host through IRzConfiguratorPlugin; the host reaches the panel and its dispatcher through the
 * getters, and the lifecycle hooks do nothing.
 */
using Ixtelin.Welbevia.Configurator.Plugins;
using System.Windows.Controls;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.CharlotteCustomizeViewRussian;
using System.Windows.Threading;

namespace Ixtelin.Welbevia.CharlotteCustomizeViewRussian
{
	public class RzCharlotteTopView : IRzConfiguratorPlugin
	{
        /// <summary>
        /// Assigned only in the constructor, so GetUiContent and GetDispatcher refer to the same
        /// panel on every call.
        /// </summary>
        private CharlotteCustomizeViewRussian _Panel;

        public string AppPath { get; set; }

        public RzCharlotteTopView()
		{
            _Panel = new CharlotteCustomizeViewRussian();
		}

        public UserControl GetUiContent()
        {
            return _Panel;
        }

        public ICustomizeView GetCustomizeView()
        {
            // Callers get null here and must handle having no customize view.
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
