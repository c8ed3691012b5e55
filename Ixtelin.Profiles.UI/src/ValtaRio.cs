/*
 * Hosts MainControl as the UI of a plugin. The panel is built once in the constructor, receives
 * the plugin model each time its content is requested, and is initialized only after the base
 * start logic has run.
 */
using System.Windows.Controls;
using System.Windows.Threading;
using Ixtelin.Welbevia.Configurator.Plugins;
using Ixtelin.ValtaRio.UI;

namespace Ixtelin.ValtaRio
{
    public class ValtaRio : PluginBase
    {
        private MainControl _Panel;

        public ValtaRio()
            : base()
        {
            _Panel = new MainControl();
        }

        public override UserControl GetUiContent()
        {
            _Panel.PluginModelObject = GetSetPluginModel;
            return _Panel;
        }

        public override void OnPluginStart()
        {
            base.OnPluginStart();
            _Panel.InitializePlugin();
        }


        public override void OnPluginStop()
        {
            _Panel = null;
            base.OnPluginStop();
        }

        /// <summary>
        /// Returns the Dispatcher of the thread that owns the panel, so callers can marshal work
        /// onto that UI thread.
        /// </summary>
        public Dispatcher GetDispatcher()
        {
            return _Panel.Dispatcher;
        }
        public override void OnPluginStateChanged(bool isMaximized, TabControl objtab)
        {
            base.OnPluginStateChanged(isMaximized, objtab);
        }
    }
}
