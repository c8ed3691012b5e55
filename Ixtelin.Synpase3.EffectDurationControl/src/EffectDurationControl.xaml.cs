/*
 * Keeps an EffectDuration value, a slider and a curve's width in step in both directions. Setting
 * EffectDurationValue runs OnValueChanged and then AssignSliderValue, which moves the slider and
 * resizes the curve. Moving the slider runs DurationSlider_ValueChanged, which sets the value and
 * the width back. The two mappings must stay matched: Long is slider 400 and width 1200, Medium is
 * 800 and 600, Short is 1200 and 400. Moving the pointer into and out of the slider area starts,
 * resumes and pauses the AnimateCurve storyboard.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Ixtelin.Welbevia.Common;

namespace Ixtelin.Synpase3.EffectDurationControl
{
    /// <summary>
    /// Interaction logic for EffectDurationControl.xaml
    /// </summary>
    public partial class EffectDurationControl : UserControl
    {
        //************************************** Parameters set ***************************************
        public static readonly DependencyProperty EffectDurationProperty = DependencyProperty.Register("EffectDurationValue", typeof(EffectDuration), typeof(EffectDurationControl), new PropertyMetadata(EffectDuration.Short, OnValueChanged));
        /// <summary>
        /// Looked up again from resources on each mouse event before it is used.
        /// </summary>
        private Storyboard AnimateCurveSB;
        /// <summary>
        /// Stays false until the first Begin, so every later entry calls Resume and continues from
        /// where the last leave paused.
        /// </summary>
        private bool HasBegan = false;
        public EffectDurationControl()
        {
            InitializeComponent();
            // The default Short raises no change callback, so the slider and curve get their first
            // settings here once the control has loaded.
            Loaded += EffectDurationControl_Loaded;
        }

        private void EffectDurationControl_Loaded(object sender, RoutedEventArgs e)
        {
            AssignSliderValue();
        }

        private void AssignSliderValue()
        {
            // Slider position runs opposite to duration: a longer effect gets a lower slider value
            // and a wider curve.
            if (EffectDurationValue == EffectDuration.Long)
            {
                DurationSlider.Value = 400;
                DurationCurve.Width = 1200;

            }//EffectDuration.Long
            if (EffectDurationValue == EffectDuration.Medium)
            {
                DurationSlider.Value = 800;
                DurationCurve.Width = 600;

            }//EffectDuration.Medium
            if (EffectDurationValue == EffectDuration.Short)
            {
                DurationSlider.Value = 1200;
                DurationCurve.Width = 400;

            }//EffectDuration.Short
        }

        public EffectDuration EffectDurationValue
        {
            get { return (EffectDuration)GetValue(EffectDurationProperty); }
            set { SetValue(EffectDurationProperty, value); }
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            EffectDuration oldValue = (EffectDuration)e.OldValue;
            EffectDuration newValue = (EffectDuration)e.NewValue;
            if (oldValue != newValue)
            {
                EffectDurationControl rpc = (EffectDurationControl)d;
                rpc.OnValueChanged(newValue);
            }
        }

        private void OnValueChanged(EffectDuration c)
        {
            AssignSliderValue();
        }

        private void SliderContainer_MouseEnter(object sender, MouseEventArgs e)
        {
            AnimateCurveSB = (Storyboard)FindResource("AnimateCurve");

            if (!HasBegan)
            {
                AnimateCurveSB.Begin();
                HasBegan = true;
            }//if begin
            else
            {
                AnimateCurveSB.Resume();
            }//if Not begin

        }//SliderContainer_MouseEnter

        private void SliderContainer_MouseLeave(object sender, MouseEventArgs e)
        {
            AnimateCurveSB = (Storyboard)FindResource("AnimateCurve");
            AnimateCurveSB.Pause();
        }

        private void DurationSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            var CurrentSlider = sender as Slider;
            // The cast truncates, so only the exact steps count; for example 799.6 becomes 799,
            // matches no case, and leaves both the value and the width unchanged.
            int Value = (int)CurrentSlider.Value;
            if (Value == 400)
            {
                // This runs AssignSliderValue, which sets the slider to 400 again; the value does
                // not change, so this handler is not entered a second time.
                EffectDurationValue = EffectDuration.Long;
                DurationCurve.Width = 1200;

            }//slider = 400
            if (Value == 800)
            {
                EffectDurationValue = EffectDuration.Medium;
                DurationCurve.Width = 600;

            }//slider = 800
            if (Value == 1200)
            {
                EffectDurationValue = EffectDuration.Short;
                DurationCurve.Width = 400;

            }//slider = 1200
        }
    } //class

} //namespace
