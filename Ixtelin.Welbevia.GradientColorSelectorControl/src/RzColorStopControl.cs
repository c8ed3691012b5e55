/*
 * Edits the stops of a single linear gradient as a row of sliders, one per stop. Each slider's
 * Value is the stop offset and its SolidColorBrush Foreground is the stop colour. Setting
 * ActiveGradient rebuilds the sliders, while moving a slider or setting StopColorValue rebuilds
 * the gradient from the sliders and raises OnPatternChanged. Selecting, adding or deleting a stop
 * raises OnSelectedStopChanged. UpdateSliderRanges gives each slider a selection range between its
 * neighbours, which SelectionDependentSlider uses to keep thumbs from crossing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;

namespace Ixtelin.Welbevia.GradientColorSelectorControl
{
    /// <summary>
    /// Interaction logic for RzColorStopControl.xaml
    /// </summary>
    public partial class RzColorStopControl : UserControl
    {
        /// <summary>
        /// Listeners read StopColorValue after this event to pick up the current stop's colour.
        /// </summary>
        public event EventHandler OnSelectedStopChanged;
        /// <summary>
        /// Listeners read ActiveGradient after this event to get the rebuilt gradient.
        /// </summary>
        public event EventHandler OnPatternChanged;

        /// <summary>
        /// The selected stop, which colour edits and the add button act on. It is null when there
        /// are no stops.
        /// </summary>
        private Slider _ActiveSlider = null;
        private List<Slider> _Sliders = new List<Slider>();
        private LinearGradientBrush _ActiveGradient = new LinearGradientBrush();

        /// <summary>
        /// The add button is disabled once there are 7 sliders.
        /// </summary>
        static int _MaximumStops = 7;
        /// <summary>
        /// A stop is inserted only where half the gap is at least 0.08, that is, a gap of at least
        /// 0.16.
        /// </summary>
        static double _AddMinimumSpace = 0.08;
        /// <summary>
        /// Padding kept between neighbouring stops, as a fraction of the track. It starts at 0.1
        /// and is replaced when the first slider loads: for example, an 11 px thumb in a 300 px
        /// control gives 12 / 300 = 0.04.
        /// </summary>
        double _SliderRangeOffset = 0.1;

        public RzColorStopControl()
        {
            InitializeComponent();
        }

        [System.ComponentModel.Browsable(true)]
        public LinearGradientBrush ActiveGradient
        {
            get { return _ActiveGradient; }
            set
            {
                if (value != null)
                {
                    _ActiveGradient = value;

                    // Clearing the active slider lets the rebuild adopt the first new slider and
                    // attach the one-time measuring handler to it.
                    _ActiveSlider = null;

                    GenerateColorStopsBasedOnGradient(_ActiveGradient);

                    // Lets listeners pick up the colour of the newly selected first stop.
                    if (OnSelectedStopChanged != null)
                    {
                        OnSelectedStopChanged(this, new EventArgs());
                    }

                }
            }
        }

        /// <summary>
        /// Creates one slider per stop, in stop order, each hooked for focus selection. With no
        /// stops the loop body never runs, so boxGradient keeps its previous fill and no slider is
        /// active.
        /// </summary>
        void GenerateColorStopsBasedOnGradient(LinearGradientBrush brush)
        {
            gridStops.Children.Clear();
            _Sliders.Clear();

            foreach (GradientStop grad in brush.GradientStops)
            {
                SelectionDependentSlider newSlider = GenerateSlider(grad.Offset, grad.Color);

                _Sliders.Add(newSlider);
                gridStops.Children.Add(newSlider);

                boxGradient.Fill = brush;

                if (_ActiveSlider == null)
                {
                    _ActiveSlider = newSlider;
                    _ActiveSlider.Loaded += _ActiveSlider_Loaded;
                }

                newSlider.GotFocus += slider_GotFocus;
            }

            SelectFirstSlider();

            UpdateSliderRanges();
        }

        SelectionDependentSlider GenerateSlider(double stopvalue, Color color)
        {
            // Value is set in the initializer before ValueChanged is attached, so building sliders
            // raises no pattern change.
            SelectionDependentSlider newSlider = new SelectionDependentSlider()
            {
                Minimum = 0,
                Maximum = 1,
                Value = stopvalue,
                Foreground = new SolidColorBrush(color),
                IsSelectionRangeEnabled = true
            };

            newSlider.ValueChanged += slider_ValueChanged;
            return newSlider;
        }

        void SelectFirstSlider()
        {
            if (_Sliders.Count > 0)
                SelectSlider(_Sliders[0]);
        }

        /// <summary>
        /// Runs once, after the template is applied, to measure the thumb through PART_Track. The
        /// new offset only affects ranges computed afterwards.
        /// </summary>
        void _ActiveSlider_Loaded(object sender, RoutedEventArgs e)
        {
            Track track = _ActiveSlider.Template.FindName("PART_Track", _ActiveSlider) as Track;
            if (track != null)
            {
                double thumbSize = Math.Round(track.Thumb.ActualWidth + 1, 0, MidpointRounding.ToEven);
                _SliderRangeOffset = thumbSize / this.ActualWidth;
            }

            _ActiveSlider.Loaded -= _ActiveSlider_Loaded;
        }

        /// <summary>
        /// Middle sliders are bounded by their neighbours' values plus or minus the offset, the
        /// first runs from 0 and the last ends at 1. With offset 0.1 and values 0, 0.5 and 1, the
        /// middle range is 0.1 to 0.9, the first 0 to 0.4 and the last 0.6 to 1. A single slider
        /// keeps 0 to 1.
        /// </summary>
        void UpdateSliderRanges()
        {
            double firstValue = 1;
            double lastValue = 0;

            for (int i = 1; i < _Sliders.Count - 1; i++)
            {
                if (i == 1)
                    firstValue = _Sliders[i].Value;

                _Sliders[i].SelectionStart = _Sliders[i - 1].Value + _SliderRangeOffset;
                _Sliders[i].SelectionEnd = _Sliders[i + 1].Value - _SliderRangeOffset;
                lastValue = _Sliders[i].Value;
            }

            if (_Sliders.Count > 0)
            {
                _Sliders[0].SelectionStart = 0;
                _Sliders[0].SelectionEnd = 1;
            }

            if (_Sliders.Count > 1)
            {
                _Sliders[0].SelectionEnd = firstValue - _SliderRangeOffset;
                _Sliders[_Sliders.Count - 1].SelectionStart = lastValue + _SliderRangeOffset;
                _Sliders[_Sliders.Count - 1].SelectionEnd = 1;
            }

            // With two sliders the loop never runs, so firstValue and lastValue keep their
            // defaults and the ranges are taken from the two values directly.
            if (_Sliders.Count == 2) // All in all any condition that has nRange less than 2 * _SliderRangeOffset could cause problems
            {
                _Sliders[0].SelectionEnd = _Sliders[1].Value - _SliderRangeOffset;
                _Sliders[1].SelectionStart = _Sliders[0].Value + _SliderRangeOffset;
                _Sliders[1].SelectionEnd = 1;
            }

            // Duplicate stops at 0 or 1 are spread apart. These assignments fire ValueChanged,
            // which re-enters this method and raises OnPatternChanged.
            if (_Sliders.Where(p => p.Value == 0).Count() > 1)
            {
                _Sliders[1].Value = _SliderRangeOffset;
            }

            if (_Sliders.Where(p => p.Value == 1).Count() > 1)
            {
                _Sliders[_Sliders.Count() - 2].Value = 1 - _SliderRangeOffset;
            }

            EnableAddButton();
            EnableDeleteButton();
        }

        /// <summary>
        /// Builds a new left-to-right gradient at mid-height from the sliders in list order instead
        /// of modifying the current one, so a frozen brush passed in is never touched. Sliders
        /// without a SolidColorBrush foreground are skipped. Callers raise the events.
        /// </summary>
        void UpdateGradientFill()
        {
            LinearGradientBrush grad = new LinearGradientBrush();
            grad.StartPoint = new Point(0, 0.5);
            grad.EndPoint = new Point(1, 0.5);

            foreach (Slider slider in _Sliders)
            {
                SolidColorBrush brush = slider.Foreground as SolidColorBrush;
                if (brush != null)
                {
                    grad.GradientStops.Add(new GradientStop(brush.Color, slider.Value));
                }

            }

            _ActiveGradient = grad;
            boxGradient.Fill = _ActiveGradient;
        }

        void slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            UpdateSliderRanges();
            UpdateGradientFill();
            if (OnPatternChanged != null)
                OnPatternChanged(this, new EventArgs());
        }

        void slider_GotFocus(object sender, RoutedEventArgs e)
        {
            // Every Tag is cleared before SelectSlider marks the focused slider.
            foreach (Slider slider in _Sliders)
            {
                slider.Tag = "";
            }

            SelectSlider(sender as Slider);

            if (OnSelectedStopChanged != null)
            {
                OnSelectedStopChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// Reads or recolours the active stop. Reading with no active stop gives Transparent, and
        /// setting with no active stop does nothing.
        /// </summary>
        public Color StopColorValue
        {
            get
            {
                if (_ActiveSlider != null)
                    return (_ActiveSlider.Foreground as SolidColorBrush).Color;

                return Colors.Transparent;
            }
            set
            {
                if (_ActiveSlider != null)
                {
                    _ActiveSlider.Foreground = new SolidColorBrush(value);

                    UpdateGradientFill();

                    if (OnPatternChanged != null)
                        OnPatternChanged(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// First tries the midpoint between the active stop and the next one, or 1 when the active
        /// stop is last. With active 0.2 and next 0.6, the space is 0.2, so a stop is inserted at
        /// 0.4 with the active colour. Otherwise the fallback scans from 0 for the first gap,
        /// ending at an existing stop, that is wide enough.
        /// </summary>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            double activeValue = 0;
            double nextValue = 1;

            if (_ActiveSlider != null)
            {
                activeValue = _ActiveSlider.Value;
                int index = _Sliders.IndexOf(_ActiveSlider);

                if (index < (_Sliders.Count - 1))   //Get nextValue only when active slider is not the last one
                {
                    nextValue = _Sliders[index + 1].Value;
                }

                double spaceAmount = (nextValue - activeValue) / 2; //Get the correct offset from activeValue

                if (spaceAmount >= _AddMinimumSpace)
                {
                    index += 1;
                    // The gradient is cloned because it may be frozen. Assigning it through the
                    // setter rebuilds the sliders, so the new slider exists at index.
                    LinearGradientBrush newGradient = _ActiveGradient.Clone();
                    newGradient.GradientStops.Insert(index, new GradientStop((_ActiveSlider.Foreground as SolidColorBrush).Color, activeValue + spaceAmount));
                    ActiveGradient = newGradient;
                    SelectSlider(_Sliders[index]);  //Select new thumb
                    if (OnSelectedStopChanged != null)
                        OnSelectedStopChanged(this, new EventArgs());
                }
                else
                {
                    // First find suitable space for a new thumb
                    activeValue = 0;
                    for (int i = 0; i < _Sliders.Count; i++)
                    {
                        nextValue = _Sliders[i].Value;
                        spaceAmount = (nextValue - activeValue) / 2;

                        if (spaceAmount >= _AddMinimumSpace)  // After Finding the new space
                        {
                            LinearGradientBrush newGradient = _ActiveGradient.Clone();
                            // The new stop goes before slider i and takes that slider's colour.
                            // With values 0, 0.1 and 0.5, the halves are 0, 0.05 and 0.2, so the
                            // stop is inserted at index 2 with offset 0.3.
                            newGradient.GradientStops.Insert(i, new GradientStop((_Sliders[i].Foreground as SolidColorBrush).Color, activeValue + spaceAmount));
                            ActiveGradient = newGradient;
                            SelectSlider(_Sliders[i]);  //Select new thumb
                            if (OnSelectedStopChanged != null)
                                OnSelectedStopChanged(this, new EventArgs());
                            break;
                        }
                        else // Continue finding the next space
                        {
                            activeValue = nextValue;
                        }
                    }


                    UpdateSliderRanges();
                }

                EnableAddButton();
                EnableDeleteButton();
            }
        }



        /// <summary>
        /// The previous slider is unmarked and the new one is highlighted and tagged. Passing null
        /// leaves no slider selected.
        /// </summary>
        void SelectSlider(Slider slider)
        {
            if (_ActiveSlider != null)
            {
                _ActiveSlider.Background = Brushes.White;
                _ActiveSlider.Tag = "";
            }

            _ActiveSlider = slider;

            if (_ActiveSlider != null)
            {
                _ActiveSlider.Background = Brushes.Lime;
                _ActiveSlider.Tag = "selected";
            }
        }

        /// <summary>
        /// Removes the active stop, rebuilds the gradient from the remaining sliders and selects
        /// the first. The delete button is disabled when one slider remains, so at least one stop
        /// stays.
        /// </summary>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            if (_ActiveSlider != null)
            {
                Slider currentSlider = _ActiveSlider;

                _Sliders.Remove(currentSlider);
                gridStops.Children.Remove(currentSlider);

                UpdateGradientFill();
                EnableAddButton();
                EnableDeleteButton();
                SelectFirstSlider();

                if (OnSelectedStopChanged != null)
                    OnSelectedStopChanged(this, new EventArgs());

                if (OnPatternChanged != null)
                    OnPatternChanged(this, new EventArgs());
            }
        }

        void EnableAddButton()
        {
            LinearGradientBrush currentPattern = _ActiveGradient.Clone();

            // An empty gradient or a null property value disables the whole control, not only the
            // button.
            if (currentPattern.GradientStops.Count == 0 || IsNullPropertyValue)
            {
                btnAdd.IsEnabled = false;
                IsEnabled = false;
            }
            else
            {
                IsEnabled = true;
                btnAdd.IsEnabled = _Sliders.Count < _MaximumStops;
            }
        }

        void EnableDeleteButton()
        {
            btnDelete.IsEnabled = _Sliders.Count > 1;
        }

        private bool _IsNullPropertyValue = false;

        /// <summary>
        /// When true, shows a fixed colour and a single placeholder stop while keeping
        /// _ActiveGradient unchanged. The flag is stored before the rebuild, so EnableAddButton
        /// disables the control. When false, the fill is restored, and the sliders are rebuilt only
        /// when switching back from true.
        /// </summary>
        public bool IsNullPropertyValue
        {
            get { return _IsNullPropertyValue; }
            set
            {
                bool wasNull = _IsNullPropertyValue;
                _IsNullPropertyValue = value;
                if (_IsNullPropertyValue)
                {

                    boxGradient.Fill = new SolidColorBrush(Common.UtilityFunctions.ConvertStringToColor("FF2D2D2D"));
                    LinearGradientBrush grad = new LinearGradientBrush();
                    grad.StartPoint = new Point(0, 0.5);
                    grad.EndPoint = new Point(1, 0.5);
                    grad.GradientStops.Add(new GradientStop(Common.UtilityFunctions.ConvertStringToColor("FF2D2D2D"), 0.0));
                    GenerateColorStopsBasedOnGradient(grad);
                }
                else
                {
                    boxGradient.Fill = _ActiveGradient;
                    if (wasNull)
                        GenerateColorStopsBasedOnGradient(_ActiveGradient);
                }
            }
        }
    }
}
