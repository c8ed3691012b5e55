using System.Windows.Controls;
using Ixtelin.Welbevia.Configurator.Plugins;

namespace Ixtelin.Macros.Customize.UI
{
    /// <summary>
    /// The "MacroCustomizeDevice" plug-in: the screen on which a macro is bound to a key of the
    /// selected device (MainControl). The plug-in manager creates it once from
    /// Ixtelin.Macros.Customize.UI.dll and starts it again each time it is reused.
    /// </summary>
    public class RzMacroCustomizeDevice : PluginBase
    {

        #region Plugin Class

        private MainControl _Panel;

        public RzMacroCustomizeDevice()
        {
            _Panel = new MainControl();
        }

        public override UserControl GetUiContent()
        {
            // The model is handed over on every call, so the panel holds the model current when
            // the host asks for content.
            _Panel.PluginModelObject = GetSetPluginModel;

            return _Panel;
        }

        /// <summary>
        /// A reused plug-in is started again for another device or macro: the panel reads the
        /// selected device anew, or is made again after a stop.
        /// </summary>
        public override void OnPluginStart()
        {
            base.OnPluginStart();
            if (_Panel == null)
            {
                _Panel = new MainControl();
            }
            else
            {
                _Panel.InitializePlugin();
            }
        }

        public override void OnPluginStop()
        {
            _Panel = null;
            base.OnPluginStop();
        }

        #endregion
    }
}
