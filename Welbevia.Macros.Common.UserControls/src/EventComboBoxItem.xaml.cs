/*
 * Builds one entry of an event combo box, choosing its icon and translated label from the
 * control's Tag string. The constructor subscribes to the static localization-update event, and
 * the Loaded handler calls the same routine directly, so the label is set once on load and again
 * on each later language change. For the "Group" tag an arrow icon is also shown.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Welbevia.Macros.Common.UserControls.Icons;

namespace Welbevia.Macros.Common.UserControls
{
    /// <summary>
    /// Interaction logic for EventComboBoxItem.xaml
    /// </summary>
    public partial class EventComboBoxItem : UserControl
    {
        public EventComboBoxItem()
        {
            InitializeComponent();
            // Internal events
            Welbevia.Macros.Common.Utilities.InternalEvents.OnUpdateLocalizationEvent += InternalEvents_OnUpdateLocalizationEvent;
        }


        /// <summary>
        /// Each call adds a new icon to itemGrid and rewrites OptionText from the translation key
        /// that matches the Tag. Tags outside the listed cases get no icon and a fixed untranslated
        /// message.
        /// </summary>
        private void InternalEvents_OnUpdateLocalizationEvent()
        {
            // Setup icon and text based on Tag
            switch (this.Tag.ToString())
            {
                case "Keystroke":
                    itemGrid.Children.Add(new KeystrokeIcon());
                    OptionText.Text = TranslationHelper.TranslationManager.Instance.Translate("MacroBarInsertKey") as string;
                    break;
                case "MouseButton":
                    itemGrid.Children.Add(new MouseButtonIcon());
                    OptionText.Text = TranslationHelper.TranslationManager.Instance.Translate("MacroBarInsertMouse") as string;
                    break;
                case "MouseMovement":
                    itemGrid.Children.Add(new MouseMovementIcon());
                    OptionText.Text = TranslationHelper.TranslationManager.Instance.Translate("MacroBarInsertMovement") as string;
                    break;
                case "Text":
                    itemGrid.Children.Add(new TextIcon());
                    OptionText.Text = TranslationHelper.TranslationManager.Instance.Translate("MacroBarInsertText") as string;
                    break;
                case "Command":
                    itemGrid.Children.Add(new CommandIcon());
                    OptionText.Text = TranslationHelper.TranslationManager.Instance.Translate("MacroBarInsertCommand") as string;
                    break;
                case "Loop":
                    itemGrid.Children.Add(new LoopIcon());
                    OptionText.Text = TranslationHelper.TranslationManager.Instance.Translate("MacroBarInsertLoop") as string;
                    break;
                // "Group" and "GroupNoArrow" share an icon and text key and differ only in whether
                // the arrow is made visible.
                case "Group":
                    itemGrid.Children.Add(new GroupIcon());
                    OptionText.Text = TranslationHelper.TranslationManager.Instance.Translate("MacroBarInsertGroup") as string;
                    ArrowIcon.Visibility = Visibility.Visible;
                    break;
                case "GroupNoArrow":
                    itemGrid.Children.Add(new GroupIcon());
                    OptionText.Text = TranslationHelper.TranslationManager.Instance.Translate("MacroBarInsertGroup") as string;
                    break;
                default:
                    OptionText.Text = "Invalid item Tag";
                    break;
            }
        }



        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The arrow is hidden before the routine runs, so only the "Group" case ends up with
            // it visible.
            ArrowIcon.Visibility = Visibility.Hidden;
            InternalEvents_OnUpdateLocalizationEvent();
        }
    }
}
