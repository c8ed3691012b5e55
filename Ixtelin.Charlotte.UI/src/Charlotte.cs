using Ixtelin.Welbevia.CommonResources;
using System.Runtime.Caching;
using System.Windows.Controls;
using System.Windows.Threading;
using Ixtelin.Welbevia.Configurator.Plugins;
using Ixtelin.Welbevia.Common;

namespace Ixtelin.Charlotte.UI
{
    /// <summary>
    /// Plugin entry point that owns one MainControl and hands it and its customize view to the
    /// host.
    /// </summary>
    public class Charlotte : PluginBase
    {
        private MainControl _Panel;

        public Charlotte()
        {
            _Panel = new MainControl();
        }

        /// <summary>
        /// Builds the control in macro mode; the string is passed straight to MainControl.
        /// </summary>
        public Charlotte(string forMacro)
        {
            _Panel = new MainControl(forMacro);
        }

        /// <summary>
        /// The plugin model is assigned on every call, so the panel always sees the host's current
        /// model before it is shown.
        /// </summary>
        public override UserControl GetUiContent()
        {
            _Panel.PluginModelObject = GetSetPluginModel;
            return _Panel;
        }

        public override ICustomizeView GetCustomizeView()
        {
            // Returns null once OnPluginStop has cleared the panel, instead of throwing.
            return _Panel?.GetCustomizeView;
        }
        // This function is called by synapse when it starts and initializes the plugin
        // It is called once in the lifecycle of the program
        public override void OnPluginStart()
        {
            base.OnPluginStart();
            // The panel is initialised only after the base start logic has run.
            _Panel.InitializePlugin();
        }

        // This function is called by synapse when it starts and tries to stop the program
        public override void OnPluginStop()
        {
            // The panel is dropped before the base stop runs; any later call that reads _Panel
            // without a null check, such as GetDispatcher, will throw.
            _Panel = null;
            base.OnPluginStop();
        }

        /// <summary>
        /// Returns the instance of the dispatcher with which our plugin is being run on
        /// By default, the main thread is used
        /// </summary>
        /// <returns></returns>
        public Dispatcher GetDispatcher()
        {
            return _Panel.Dispatcher;
        }

        /// <summary>
        /// Plugin Manager triggers this function when the UI is shown (Maximized) and hidden (minimized)
        /// </summary>
        /// <param name="isMaximized">true or false based on whether the UI is visible or not</param>
        /// <param name="objtab">Dynamic Tab Menu that contains the three buttons, TopView, HorizontalView and VerticalView</param>
        public override void OnPluginStateChanged(bool isMaximized, TabControl objtab)
        {
            base.OnPluginStateChanged(isMaximized, objtab);
        }
    }
}
