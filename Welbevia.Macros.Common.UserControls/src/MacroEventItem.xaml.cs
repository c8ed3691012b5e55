/*
 * Lays out one row of a macro's event list. On Loaded, the row's Tag string selects a setup
 * routine that adds the matching icon to mainGrid and may add extra controls or bindings.
 * Keystroke and mouse-button rows bind IsSequence to the data item's Action through a converter,
 * and when IsSequence is true the delay text is replaced with a fixed translated label. Group rows
 * get an open/close arrow that adds a disabled MacroEventSubList under the row or removes it
 * again, and their description shows the macro's name.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Shapes;
using Welbevia.Macros.Common.MVVM;
using Welbevia.Macros.Common.UserControls.Icons;
using Welbevia.Macros.Common.Utilities;
using Welbevia.Macros.Common.TranslationHelper;

namespace Welbevia.Macros.Common.UserControls
{
    /// <summary>
    /// Interaction logic for MacroEventItem.xaml
    /// </summary>
    public partial class MacroEventItem : UserControl
    {
        /// <summary>
        /// Default false. The change callback routes each new value through the CLR setter so that
        /// its side effects run when a binding updates the property.
        /// </summary>
        public static readonly DependencyProperty IsSequenceProperty = DependencyProperty.Register("IsSequence", typeof(bool), typeof(MacroEventItem), new PropertyMetadata(false, onIsSequencePropertyChanged));
        /// <summary>
        /// Mirror of the dependency property, read by the getter instead of GetValue.
        /// </summary>
        bool isSequence = false;

        public MacroEventItem()
        {
            InitializeComponent();

        }


        /// <summary>
        /// WPF invokes this only when the effective value changes, so the SetValue inside the
        /// setter, which passes the same value, does not call back into it again.
        /// </summary>
        private static void onIsSequencePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as MacroEventItem).IsSequence = (bool)e.NewValue;
        }


        public bool IsSequence
        {
            get
            {
                return isSequence;
            }
            set
            {
                SetValue(IsSequenceProperty, value);
                isSequence = value;

                // Once true, delayTextBlock loses its binding and keeps the translated label. A
                // later false does not bring the binding back.
                if (isSequence == true)
                {
                    BindingOperations.ClearBinding(delayTextBlock, TextBox.TextProperty);
                    delayTextBlock.Text = TranslationManager.Instance.Translate("MacroBarRecordDelaySettings3") as string;
                }
            }
        }



        /// <summary>
        /// Tag must be set, usually from XAML. An unknown tag is only written to the console and
        /// the row keeps its XAML layout with no icon.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Determine type of macro event from Tag
            string tag = this.Tag.ToString();

            switch (tag)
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
                    Console.WriteLine(string.Format("Undefined event type: {0}", tag));
                    break;
            }
        }


        private void SetupKeystroke()
        {
            // Add keystroke icon
            KeystrokeIcon keystrokeIcon = new KeystrokeIcon();
            // Type icons go in column 1 of mainGrid in this control.
            keystrokeIcon.SetValue(Grid.ColumnProperty, 1);
            mainGrid.Children.Add(keystrokeIcon);

            // Bind event type field
            Binding eventTypeBinding = new Binding("Action");
            eventTypeBinding.Mode = BindingMode.OneWay;
            eventTypeBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            eventTypeBinding.Converter = new IsSequenceActionConverter();
            this.SetBinding(IsSequenceProperty, eventTypeBinding);

            // Add up/down icon unless the event is part of a sequence
            if (IsSequence == false)
            {
                var upDownIcon = new UpDownIcon();
                upDownIcon.SetValue(DockPanel.DockProperty, Dock.Left);
                upDownIcon.Margin = new Thickness(10, 0, 0, 0);
                // Index 0 with a Left dock places the icon before the other docked children of
                // contentPanel.
                contentPanel.Children.Insert(0, upDownIcon);
            }
        }


        /// <summary>
        /// Same steps as SetupKeystroke, using the mouse-button icon.
        /// </summary>
        private void SetupMouseButton()
        {
            // Add mouse button icon
            MouseButtonIcon mouseButtonIcon = new MouseButtonIcon();
            mouseButtonIcon.SetValue(Grid.ColumnProperty, 1);
            mainGrid.Children.Add(mouseButtonIcon);

            // Bind event type field
            Binding eventTypeBinding = new Binding("Action");
            eventTypeBinding.Mode = BindingMode.OneWay;
            eventTypeBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            eventTypeBinding.Converter = new IsSequenceActionConverter();
            this.SetBinding(IsSequenceProperty, eventTypeBinding);

            // Add up/down icon unless the event is part of a sequence
            if (IsSequence == false)
            {
                var upDownIcon = new UpDownIcon();
                upDownIcon.SetValue(DockPanel.DockProperty, Dock.Left);
                upDownIcon.Margin = new Thickness(10, 0, 0, 0);
                contentPanel.Children.Insert(0, upDownIcon);
            }
        }


        private void SetupMouseMovement()
        {
            // Add mouse movement icon
            MouseMovementIcon mouseMovementIcon = new MouseMovementIcon();
            mouseMovementIcon.SetValue(Grid.ColumnProperty, 1);
            mainGrid.Children.Add(mouseMovementIcon);

            var clockIcon = new ClockIcon();
            // Index 1 places the clock after the first existing child of infoPanel, which
            // therefore must already have at least one child.
            infoPanel.Children.Insert(1, clockIcon);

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
            textIcon.SetValue(Grid.ColumnProperty, 1);
            mainGrid.Children.Add(textIcon);
        }


        private void SetupCommand()
        {
            // Add command icon
            CommandIcon commandIcon = new CommandIcon();
            commandIcon.SetValue(Grid.ColumnProperty, 1);
            mainGrid.Children.Add(commandIcon);
        }


        private void SetupLoop()
        {
            // Loop rows show no delay text.
            delayTextBlock.Visibility = Visibility.Hidden;
            // Add loop icon
            LoopIcon loopIcon = new LoopIcon();
            // Unlike the other types, the icon takes column 0 and column 1 holds the dots.
            loopIcon.SetValue(Grid.ColumnProperty, 0);
            mainGrid.Children.Add(loopIcon);

            DotsIcon dotIcon = new DotsIcon();
            dotIcon.HorizontalAlignment = HorizontalAlignment.Left;
            dotIcon.SetValue(Grid.ColumnProperty, 1);
            mainGrid.Children.Add(dotIcon);

            // Narrows column 1 to 10 units for the dots. This needs at least two column
            // definitions in the XAML grid.
            mainGrid.ColumnDefinitions[1].Width = new GridLength(10);
        }


        private void SetupGroup()
        {
            // Add group icon
            GroupIcon groupsIcon = new GroupIcon();
            groupsIcon.SetValue(Grid.ColumnProperty, 1);
            mainGrid.Children.Add(groupsIcon);

            // Add an up/down arrow icon to toggle the indent of the event's children
            var arrowIcon = new OpenCloseIcon() { Tag = "Closed" };
            arrowIcon.SetValue(DockPanel.DockProperty, Dock.Left);
            arrowIcon.Margin = new Thickness(10, 0, 0, 0);
            contentPanel.Children.Insert(0, arrowIcon);
            arrowIcon.PreviewMouseLeftButtonDown += Arrow_PreviewMouseLeftButtonDown;

            // Bind macro name field
            BindingOperations.ClearBinding(description, TextBlock.TextProperty); // Will need to clear this binding which is done via XAML because description bound to another field by default
            // Path "Macro.Name" reads the Name of the data item's Macro property.
            description.SetBinding(TextBlock.TextProperty, new Binding()
            {
                Path = new PropertyPath("Macro.Name", new object[0]),
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                Mode = BindingMode.OneWay
            });
        }


        /// <summary>
        /// Handle indent and icon when arrow clicked
        /// </summary>
        void Arrow_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true; // Prevent handleing by ListBoxItem which changes selection status during multi item drag prep

            var openCloseIcon = sender as OpenCloseIcon;
            // Closed to Open adds a disabled MacroEventSubList in grid row 1, so it is display
            // only. Open to Closed removes mainPanel's child at index 1, which works only while
            // the sub list is the second child, so mainPanel must hold exactly one child before it
            // is added.
            if (openCloseIcon.Tag.ToString() == "Closed")
            {
                openCloseIcon.Tag = "Open";

                MacroEventSubList subList = new MacroEventSubList();
                subList.SetValue(Grid.RowProperty, 1);
                subList.IsEnabled = false;
                mainPanel.Children.Add(subList);
            }
            else
            {
                openCloseIcon.Tag = "Closed";
                mainPanel.Children.RemoveAt(1);
            }
        }
    }
}
