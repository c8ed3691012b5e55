/*
 * Keeps an effect group's name to ASCII letters and digits, both for typed input and for pasted
 * text, and marks the selected lighting profile uncommitted once the name is edited. The
 * text-change handler casts DataContext to ChromaStudioVM, so the control must be bound to one.
 */
using System;
using System.Windows.Markup;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ixtelin.Welbevia.LigthingStudioModel;
using Ixtelin.Welbevia.ChromaStudioViewModel;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.LS.PluginView;
using System.Text.RegularExpressions;
using Ixtelin.Welbevia.LightingEffectsModel;

namespace Ixtelin.Synpase3.GroupEffectPropertiesControl
{
    public partial class GroupPropertiesControl : System.Windows.Controls.UserControl
    {
        public GroupPropertiesControl()
        {
            this.InitializeComponent();
            // The as cast leaves PluginDisplay null if no mainPluginDisplay child of that type
            // exists.
            this.PluginDisplay = UtilityFunctions.FindChild(Application.Current.MainWindow, "mainPluginDisplay") as PluginView;
        }

        #region UI Members

        private PluginView pluginDisplay;
        public PluginView PluginDisplay
        {
            get { return pluginDisplay; }
            set { pluginDisplay = value; }
        }

        #endregion

        private void txtGroupName_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox tbGroupName = sender as TextBox;
            // Whitespace-only text, or text equal to the stored group name, leaves the commit flag
            // as it is.
            if (tbGroupName.Text.Trim().Length > 0 && ((ChromaStudioVM)this.DataContext).StudioModel.SelectedLightingProfile.SelectedEffect.GroupName != tbGroupName.Text)
            {
                ((ChromaStudioVM)this.DataContext).StudioModel.SelectedLightingProfile.IsCommitted = false;
            }
        }

        private void txtGroupName_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Handling the event drops disallowed input such as "-" or "é" before it reaches the
            // text box.
            bool match = Regex.IsMatch(e.Text, "^[0-9a-zA-Z]*$");
            if (!match)
                e.Handled = true;
        }

        private void txtInput_Pasting(object sender, System.Windows.DataObjectPastingEventArgs e)
        {
            if (e.DataObject.GetDataPresent(typeof(String)))
            {
                String text = e.DataObject.GetData(typeof(String)) as String;

                //allow if alphabet and number only else paste only the letters and digits
                if (!Regex.IsMatch(text, "^[0-9a-zA-Z]*$"))
                {
                    string textWithOnlyAlphabetNumber = Regex.Replace(text, "[^0-9a-zA-Z]+", String.Empty);
                    // Pasting "ab-1 c" cancels the original paste, puts "ab1c" on the clipboard
                    // (replacing its contents) and pastes again. The second paste passes the match
                    // check, so it is not filtered twice.
                    e.CancelCommand();
                    Clipboard.SetData(DataFormats.Text, textWithOnlyAlphabetNumber);
                    ApplicationCommands.Paste.Execute(textWithOnlyAlphabetNumber, e.Source as FrameworkElement);
                }
            }
        }
    }
}
