/*
 * Code-behind for a user control that fills two notification texts with translated strings and
 * refreshes them whenever a localization update event fires. Releasing the left mouse button over
 * the property grid gives it keyboard focus.
 */
using System.Windows.Controls;
using System.Windows.Input;
using Welbevia.Macros.Common.TranslationHelper;
using Welbevia.Macros.Common.Utilities;

namespace Welbevia.Macros.Plugins.InfoPanel
{
    public partial class InfoPanelView : UserControl
    {
        public InfoPanelView()
        {
            InitializeComponent();
            InternalEvents.OnUpdateLocalizationEvent += InternalEvents_OnUpdateLocalizationEvent;
            // Called once directly so the texts are set at construction, before any language
            // change raises the event.
            InternalEvents_OnUpdateLocalizationEvent();
        }

        private void InternalEvents_OnUpdateLocalizationEvent()
        {
            NoKeyBindsNotification.Text = TranslationManager.Instance.Translate("NoKeyBindsNotification") as string;
            NoMacroKeyBindsNotification.Text = TranslationManager.Instance.Translate("NoMacroKeyBindsNotification") as string;
        }

        private void propertyGrid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            propertyGrid.Focus();
        }
    }
}
