/*
 * Fills in one insert-menu row when it loads, using its Tag string as the key. Each recognised Tag
 * adds a matching icon to itemGrid and sets OptionText to a translated label, so one control
 * serves every kind of insert item. ArrowIcon is hidden first and only the Group case shows it
 * again. An unrecognised Tag gets a fixed fallback text and no icon.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Welbevia.Macros.Common.TranslationHelper;
using Welbevia.Macros.Common.Utilities;

namespace Welbevia.Macros.Common.UserControls
{
    /// <summary>
    /// Interaction logic for InsertOptionItem.xaml
    /// </summary>
    public partial class InsertOptionItem : UserControl
    {
        #region Constructor

        public InsertOptionItem()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs on Loaded rather than in the constructor because XAML sets Tag after construction;
        /// Tag must be non-null by then, since calling ToString on a null Tag throws.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            ArrowIcon.Visibility = Visibility.Hidden; // Set default to hidden for non-group items

            // Matching is exact and case-sensitive, so a Tag of "group" falls through to the
            // default case.
            switch (Tag.ToString())
            {
                case "Keystroke":
                    itemGrid.Children.Add(new Icons.KeystrokeIcon());
                    // The as cast gives null if Translate returns something other than a string,
                    // which leaves the label empty.
                    OptionText.Text = TranslationManager.Instance.Translate("MacroBarInsertKey") as string;
                    break;

                case "MouseButton":
                    itemGrid.Children.Add(new Icons.MouseButtonIcon());
                    OptionText.Text = TranslationManager.Instance.Translate("MacroBarInsertMouse") as string;
                    break;

                case "MouseMovement":
                    itemGrid.Children.Add(new Icons.MouseMovementIcon());
                    OptionText.Text = TranslationManager.Instance.Translate("MacroBarInsertMovement") as string;
                    break;

                case "Text":
                    itemGrid.Children.Add(new Icons.TextIcon());
                    OptionText.Text = TranslationManager.Instance.Translate("MacroBarInsertText") as string;
                    break;

                case "Command":
                    itemGrid.Children.Add(new Icons.CommandIcon());
                    OptionText.Text = TranslationManager.Instance.Translate("MacroBarInsertCommand") as string;
                    break;

                case "Loop":
                    itemGrid.Children.Add(new Icons.LoopIcon());
                    OptionText.Text = TranslationManager.Instance.Translate("MacroBarInsertLoop") as string;
                    break;

                case "Group":
                    itemGrid.Children.Add(new Icons.GroupIcon());
                    OptionText.Text = TranslationManager.Instance.Translate("MacroBarInsertGroup") as string;
                    ArrowIcon.Visibility = Visibility.Visible;
                    break;

                // Exact same as group but no arrow, used in macro selection
                case "GroupNoArrow":
                    itemGrid.Children.Add(new Icons.GroupIcon());
                    OptionText.Text = TranslationManager.Instance.Translate("MacroBarInsertGroup") as string;
                    break;

                // No icon is added here, so the row shows only this text.
                default:
                    OptionText.Text = "Invalid item Tag";
                    break;
            }
        }

        #endregion
    }
}
