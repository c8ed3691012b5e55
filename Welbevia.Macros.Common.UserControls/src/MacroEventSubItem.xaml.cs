/*
 * Lays out a dimmed row for one event, set up on Loaded from the row's Tag string in the same way
 * as MacroEventItem. Its icons sit one column further right, in column 2, and every keystroke and
 * mouse-button row gets an up/down icon with no sequence check. Group rows have no open/close
 * arrow. Instead they show a loop icon and the data item's Loop value in the info text.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Welbevia.Macros.Common.UserControls.Icons;
using Welbevia.Macros.Common.Utilities;
using Welbevia.Macros.Common.TranslationHelper;
using Welbevia.Macros.Common.MVVM;

namespace Welbevia.Macros.Common.UserControls
{
    /// <summary>
    /// Interaction logic for MacroEventSubItem.xaml
    /// </summary>
    public partial class MacroEventSubItem : UserControl
    {
        public MacroEventSubItem()
        {
            InitializeComponent();
            // Half opacity is set here, in the constructor, before any content is loaded.
            this.Opacity = 0.5;
        }


        /// <summary>
        /// Tag must be set. An unknown tag only prints a generic message, without the tag, and
        /// leaves the XAML layout as it is.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            switch (this.Tag.ToString())
            {
                case "Keystroke":
                    SetupKeystroke();
                    break;
                case "MouseButton":
                    SetupMouseButton();
                    break;
                case "MouseMovement":
                    SetupMouseMovement();
                    break;
                case "Text":
                    SetupText();
                    break;
                case "Command":
                    SetupCommand();
                    break;
                case "Loop":
                    SetupLoop();
                    break;
                case "Group":
                    SetupGroup();
                    break;
                default:
                    Console.WriteLine("Undefined event type");
                    break;
            }
        }


        private void SetupKeystroke()
        {

            var keystrokeIcon = new KeystrokeIcon();
            // Column 2 here, against column 1 in MacroEventItem, so the grid needs at least three
            // columns.
            keystrokeIcon.SetValue(Grid.ColumnProperty, 2);
            mainGrid.Children.Add(keystrokeIcon);

            // Add indent
            var upDownIcon = new UpDownIcon();
            upDownIcon.SetValue(DockPanel.DockProperty, Dock.Left);
            upDownIcon.Margin = new Thickness(10, 0, 0, 0);
            contentPanel.Children.Insert(0, upDownIcon);
        }

        private void SetupMouseButton()
        {
            // Add mouse button icon
            var mouseButtonIcon = new MouseButtonIcon();
            mouseButtonIcon.SetValue(Grid.ColumnProperty, 2);
            mainGrid.Children.Add(mouseButtonIcon);

            // Add indent
            var indentIcon = new UpDownIcon();
            indentIcon.SetValue(DockPanel.DockProperty, Dock.Left);
            indentIcon.Margin = new Thickness(10, 0, 0, 0);
            contentPanel.Children.Insert(0, indentIcon);
        }



        private void SetupMouseMovement()
        {
            // Add mouse movement icon
            var mouseMovementIcon = new MouseMovementIcon();
            mouseMovementIcon.SetValue(Grid.ColumnProperty, 2);
            mainGrid.Children.Add(mouseMovementIcon);

            var clockIcon = new ClockIcon();
            // Index 0 places the clock before every existing child of infoPanel, unlike
            // MacroEventItem, which inserts at index 1.
            infoPanel.Children.Insert(0, clockIcon);

            // Give text a bit more space because of addition of clock icon
            infoText.Margin = new Thickness(5, 0, 20, 0);

            // Bind event delay to info text
            Binding delayBinding = new Binding("Duration");
            delayBinding.Mode = BindingMode.OneWay;
            delayBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            delayBinding.Converter = new DelayConverter();
            infoText.SetBinding(TextBlock.TextProperty, delayBinding);
        }


        private void SetupText()
        {
            // Add text icon
            TextIcon textIcon = new TextIcon();
            textIcon.SetValue(Grid.ColumnProperty, 2);
            mainGrid.Children.Add(textIcon);
        }


        private void SetupCommand()
        {
            // Add icon
            CommandIcon commandIcon = new CommandIcon();
            commandIcon.SetValue(Grid.ColumnProperty, 2);
            mainGrid.Children.Add(commandIcon);
        }


        private void SetupLoop()
        {
            // Loop rows hide the delay text, as in MacroEventItem.
            delayTextBlock.Visibility = Visibility.Hidden;
            // Add loop icon
            LoopIcon loopIcon = new LoopIcon();
            // Loop icon in column 1, dots in column 2, and column 2 narrowed to 10 units. This
            // requires at least three column definitions.
            loopIcon.SetValue(Grid.ColumnProperty, 1);
            mainGrid.Children.Add(loopIcon);

            DotsIcon dotIcon = new DotsIcon();
            dotIcon.HorizontalAlignment = HorizontalAlignment.Left;
            dotIcon.SetValue(Grid.ColumnProperty, 2);
            mainGrid.Children.Add(dotIcon);

            mainGrid.ColumnDefinitions[2].Width = new GridLength(10);
        }

        private void SetupGroup()
        {
            // Add group icon
            GroupIcon groupsIcon = new GroupIcon();
            groupsIcon.SetValue(Grid.ColumnProperty, 2);
            mainGrid.Children.Add(groupsIcon);

            // Add loop icon to beggining of info string
            var loopIcon = new LoopIcon();
            // The loop icon goes first in infoPanel, and the same widened margin as the clock case
            // makes room for it.
            infoPanel.Children.Insert(0, loopIcon);
            infoText.Margin = new Thickness(5, 0, 20, 0);

            // Bind loop count to info text
            Binding nameBinding = new Binding("Loop");
            nameBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            infoText.SetBinding(TextBlock.TextProperty, nameBinding);
        }
    }
}
