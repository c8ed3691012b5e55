/*
 * Hosts one panel control as a configurator plugin. The constructor creates the panel,
 * GetUiContent attaches the plugin model to it and returns it, OnPluginStart initializes it after
 * base start, and OnPluginStop drops it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using Ixtelin.Welbevia.Configurator.Plugins;

namespace Ixtelin.MacroConnectedDevices.UI
{
    public class RzMacroConnectedDevices : PluginBase
    {

        #region Plugin Class

        private ConnectedDevics _Panel;

        public RzMacroConnectedDevices()
        {
            _Panel = new ConnectedDevics();
        }

        public override UserControl GetUiContent()
        {
            // The model is reassigned on every request, so the panel gets whatever
            // GetSetPluginModel returns at that moment.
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
            // After this, GetUiContent, OnPluginStart and GetDispatcher would dereference null, so
            // this instance must not be used again.
            _Panel = null;
            base.OnPluginStop();
        }

        public System.Windows.Threading.Dispatcher GetDispatcher()
        {
            return _Panel.Dispatcher;
        }

        public override void OnPluginStateChanged(bool isMaximized, TabControl objtab)
        {
            base.OnPluginStateChanged(isMaximized, objtab);
           
        }

        #endregion
    }
}
