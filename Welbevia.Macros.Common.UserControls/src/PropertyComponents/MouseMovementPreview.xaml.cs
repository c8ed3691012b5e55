/*
 * Draws a scaled-down replay of recorded mouse movement from MouseMovementPoints, bound when the
 * items control's Tag is "MouseMovement". As each line element loads, it is shrunk from screen
 * pixels to the preview panel. It is then chained to the previous line in one storyboard, whose
 * links draw the path 2 ms apart. While recording, lines load at a lower dispatcher priority and
 * the storyboard starts only when recording stops. The play icon replays it from the start.
 */
using Welbevia.Macros.Common.Utilities;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace Welbevia.Macros.Common.UserControls.PropertyComponents
{
    /// <summary>
    /// Interaction logic for MouseMovementPreview.xaml
    /// </summary>
    public partial class MouseMovementPreview : UserControl
    {
        private Storyboard storyboard;
        private Line currentLine;
        private Line previousLine;
        /// <summary>
        /// Counts the links animated so far. It sets each link's start offset and shows when the
        /// last loaded line is in.
        /// </summary>
        private int counter;
        private double xRatio;
        private double yRatio;
        /// <summary>
        /// Priority at which loaded lines are queued for animation: Render normally, Loaded while
        /// recording.
        /// </summary>
        private DispatcherPriority dispatcherPriority;
        private bool isRecording;

        public MouseMovementPreview()
        {
            InitializeComponent();
            dispatcherPriority = DispatcherPriority.Render;

            var tagChange = DependencyPropertyDescriptor.FromProperty(TagProperty, typeof(FrameworkElement));
            tagChange.AddValueChanged(itemsControl, ItemsControl_TagChanged);

            EventDelegates.OnMacroRecordingStarted += EventDelegates_OnMacroRecordingStarted;
            EventDelegates.OnMacroRecordingStopped += EventDelegates_OnMacroRecordingStopped;
        }

        private void EventDelegates_OnMacroRecordingStarted()
        {
            isRecording = true;
            dispatcherPriority = DispatcherPriority.Loaded;
        }

        private void EventDelegates_OnMacroRecordingStopped()
        {
            isRecording = false;
            if (itemsControl.Items.Count > 0 && storyboard != null)
            {
                // Lines added while recording never start the storyboard, so it is begun here and
                // sought to its end to show the finished path. Passing true makes it controllable,
                // which Seek needs.
                storyboard.Begin(this, true);
                storyboard.Seek(this, TimeSpan.Zero, TimeSeekOrigin.Duration);
            }
            dispatcherPriority = DispatcherPriority.Render;
        }

        private void CalculateRatios()
        {
            // Screen size in DIPs times the device scale gives pixels: 1920 at scale 1.25 is 2400,
            // and a panel 240 wide then gives an xRatio of 10.
            var dWidth = PresentationSource.FromVisual(Application.Current.MainWindow).CompositionTarget.TransformToDevice;
            xRatio = SystemParameters.PrimaryScreenWidth * dWidth.M11 / previewPanel.ActualWidth;
            yRatio = SystemParameters.PrimaryScreenHeight * dWidth.M22 / previewPanel.ActualHeight;
        }

        private void ItemsControl_TagChanged(object sender, EventArgs e)
        {
            BindingOperations.ClearBinding(itemsControl, ItemsControl.ItemsSourceProperty);
            Visibility = Visibility.Collapsed;

            // Clearing both lines makes the next loaded line start a fresh storyboard.
            previousLine = null;
            currentLine = null;

            if (itemsControl.Tag != null && itemsControl.Tag.ToString() == "MouseMovement")
            {
                itemsControl.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("MouseMovementPoints")
                {
                    Mode = BindingMode.OneWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                });

                Visibility = Visibility.Visible;
            }
        }

        private void itemsControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // With only currentLine cleared, the next SetLineAnimations sees a null previousLine
            // and starts a new storyboard.
            currentLine = null;
        }

        private void Line_Loaded(object sender, RoutedEventArgs e)
        {
            // Setup is queued at dispatcherPriority, which is the lower Loaded priority while
            // recording.
            Application.Current.Dispatcher.BeginInvoke(dispatcherPriority, new Action(() =>
            {
                SetLineAnimations(sender as Line);

            }));
        }

        private void playIcon_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (storyboard != null)
            {
                playIcon.Visibility = Visibility.Collapsed;

                // Seeking to time zero replays the storyboard that was already begun. The icon
                // stays hidden until Completed shows it again.
                storyboard.Seek(this, TimeSpan.Zero, TimeSeekOrigin.BeginTime);
            }
        }

        private void Storyboard_Completed(object sender, EventArgs e)
        {
            playIcon.Visibility = Visibility.Visible;
        }

        private void Canvas_MouseEnter(object sender, MouseEventArgs e)
        {
            (sender as Canvas).Opacity = 0.9;
        }

        private void Canvas_MouseLeave(object sender, MouseEventArgs e)
        {
            (sender as Canvas).Opacity = 1;
        }

        #region Helpers

        private void SetLineAnimations(Line l)
        {
            previousLine = currentLine;
            currentLine = l;

            // The first line of a set has nothing before it, so it only gets a new storyboard,
            // fresh ratios and scaling, with no animation.
            if (previousLine == null)
            {
                storyboard = new Storyboard();
                storyboard.Completed += Storyboard_Completed;

                CalculateRatios();
                CalculateActualPoint();
                counter = 0;
                return;
            }
        
            // Scaling runs before the animations read currentLine.X1 and Y1, so the targets are in
            // panel coordinates.
            CalculateActualPoint();

            DoubleAnimation x2Animation = new DoubleAnimation(currentLine.X1, new Duration(TimeSpan.FromMilliseconds(1)));
            DoubleAnimation y2Animation = new DoubleAnimation(currentLine.Y1, new Duration(TimeSpan.FromMilliseconds(1)));

            // Link n starts at n*2 ms and lasts 1 ms, so the third link (counter 2) runs from 4 to
            // 5 ms.
            x2Animation.BeginTime = TimeSpan.FromMilliseconds(counter * 2);
            y2Animation.BeginTime = TimeSpan.FromMilliseconds(counter * 2);

            storyboard.Children.Add(x2Animation);
            storyboard.Children.Add(y2Animation);
            Storyboard.SetTarget(x2Animation, previousLine);
            Storyboard.SetTarget(y2Animation, previousLine);
            Storyboard.SetTargetProperty(x2Animation, new PropertyPath(Line.X2Property));
            Storyboard.SetTargetProperty(y2Animation, new PropertyPath(Line.Y2Property));

            counter++;

            // The first line never increments counter, so with 5 items counter reaches 4 on the
            // last line. The storyboard is then begun and sought to its end.
            if (isRecording == false && counter == itemsControl.Items.Count - 1)
            {
                storyboard.Begin(this, true);
                storyboard.Seek(this, TimeSpan.Zero, TimeSeekOrigin.Duration);
            }
        }

        private void CalculateActualPoint()
        {
            // Divides the line's coordinates in place: an X1 of 1200 with an xRatio of 10 becomes
            // 120.
            currentLine.X1 = currentLine.X1 / xRatio;
            currentLine.X2 = currentLine.X2 / xRatio;
            currentLine.Y1 = currentLine.Y1 / yRatio;
            currentLine.Y2 = currentLine.Y2 / yRatio;
        }

        #endregion
    }
}
