/*
 * Presents a gradient picker built from a list of preset gradients and a child stop editor,
 * selectorColorStops. When the control loads, it reads preset patterns from an XML file under the
 * UI settings path and turns each into a frozen LinearGradientBrush in an observable list bound to
 * the preset list box. It then selects the entry that matches ActiveGradient. Each change to the
 * ActiveGradient dependency property updates the preview, raises GradientChanged, reselects or
 * records a custom preset, and pushes the result into the stop editor. Edits made in the stop
 * editor flow back into ActiveGradient, and stop colors are exchanged with the popup color
 * selector.
 */
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.Logging;
using System;
using System.IO;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Xml.Linq;

namespace Ixtelin.Welbevia.GradientColorSelectorControl
{
    /// <summary>
    /// Interaction logic for GradientColorSelectorControl.xaml
    /// </summary>
    public partial class GradientColorSelectorControl : UserControl
    {
        /// <summary>
        /// The preset lists are created here but filled only on Loaded, so until then SelectPattern
        /// finds an empty list box and returns null, which the stop editor's setter ignores.
        /// </summary>
        public GradientColorSelectorControl()
        {
            InitializeComponent();
            this.Loaded += GradientColorSelectorControl_Loaded;
            _PresetPatterns = new List<RzPresetPattern>();
            RzPresetPatterns = new ObservableCollection<GradientType.GradientType>();
        }

        /// <summary>
        /// Order matters: presets must be parsed and converted before the list is bound, and the
        /// list needs items before SelectPattern can pick one. Passing true lets an empty
        /// ActiveGradient fall through to the first preset, because its index stays 0.
        /// </summary>
        void GradientColorSelectorControl_Loaded(object sender, RoutedEventArgs e)
        {
            LoadPresetPatterns();
            SetPresetPatterns(_PresetPatterns);
            PreDefinedPatternListList.ItemsSource = RzPresetPatterns;
            selectorColorStops.ActiveGradient = SelectPattern(true);
        }

        void RemoveCutomPattern()
        {
            // Custom entries are copied into a separate list first, since removing items from the
            // ObservableCollection while enumerating it would throw.
            List<GradientType.GradientType> patterns = RzPresetPatterns.Where(p => p.IsCustom).ToList<GradientType.GradientType>();
            for (int i = 0; i < patterns.Count(); i++)
            {
                RzPresetPatterns.Remove(patterns[i]);
            }
        }

        /// <summary>
        /// Returns the brush the stop editor should show, or null when the list is empty or
        /// ActiveGradient is null. A gradient with stops is looked up among the entries. An empty
        /// one keeps index 0 on the first call and otherwise yields a new empty brush. With no
        /// match, the single custom entry is reused or appended, the last list item is selected and
        /// ActiveGradient itself is returned. For example, with presets A, B and C and an
        /// ActiveGradient equal to B, index is 1, B is selected and B's frozen brush is returned.
        /// </summary>
        LinearGradientBrush SelectPattern(bool firstTime)
        {
            int index = 0;
            LinearGradientBrush result = null;
            if (PreDefinedPatternListList.Items.Count > 0 && ActiveGradient != null)
            {
                if (ActiveGradient.GradientStops.Count > 0)
                {
                    index = GetpatternIndex(ActiveGradient);
                }
                else
                {
                    if (!firstTime) // First time, defaukt is select first pattern
                        return new LinearGradientBrush();
                }

                if (index == -1)    // No Pattern Found
                {

                    if (RzPresetPatterns.Any(p => p.IsCustom))
                    {
                        GradientType.GradientType customPattern = RzPresetPatterns.Where(p => p.IsCustom).FirstOrDefault();
                        if (customPattern != null)
                            customPattern.Color = ActiveGradient;
                    }
                    else
                    {
                        RzPresetPatterns.Add(new GradientType.GradientType
                        {
                            Color = ActiveGradient,
                            IsCustom = true
                        });
                    }
                    PreDefinedPatternListList.SelectedIndex = PreDefinedPatternListList.Items.Count - 1;
                    result = ActiveGradient;
                }
                else
                {
                    PreDefinedPatternListList.SelectedIndex = index;
                    result = RzPresetPatterns[index].Color;

                }
            }

            return result;

        }

        /// <summary>
        /// Returns the index of the first entry, custom entries included, for which
        /// ComapreGradients reports a match with activeGradient, or -1 when there is none.
        /// </summary>
        int GetpatternIndex(LinearGradientBrush activeGradient)
        {
            foreach (GradientType.GradientType pattern in RzPresetPatterns)
            {
                if (UtilityFunctions.ComapreGradients(activeGradient, pattern.Color))
                    return RzPresetPatterns.IndexOf(pattern);
            }

            return -1;
        }

        bool LoadPresetPatterns()
        {
            // The file name is appended to the settings path, and GetFullPath normalises the
            // combined result.
            string patPath = System.IO.Path.GetFullPath(UtilityFunctions.GetUISettingsPath() + @"\PresetPatterns.xml");
            try
            {
                RzLogger.WriteLine("Loading patterns file: " + patPath);
                // Clearing first keeps a repeated load from duplicating entries.
                _PresetPatterns.Clear();
                var doc = XDocument.Load(patPath);
                if (doc != null)
                {
                    foreach (XElement xElement in doc.Descendants("Pattern"))
                    {
                        RzPresetPattern patternItem = RzConverter.ToPresetPattern(xElement);
                        // Pattern elements that the converter cannot turn into a preset are
                        // skipped.
                        if (patternItem != null)
                            _PresetPatterns.Add(patternItem);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as a missing file or malformed XML, is only logged. Presets
                // parsed before the failure are kept.
                RzLogger.WriteLine("ERROR: Could not load patterns file : " + ex.Message);
            }
            return _PresetPatterns.Count > 0;
        }

        /// <summary>
        /// Rebuilds the observable list from the parsed presets, which also drops any custom entry.
        /// Presets whose gradient conversion yields null are left out. A frozen brush cannot be
        /// modified, so editors must work on copies, as the stop editor's add button does with
        /// Clone.
        /// </summary>
        void SetPresetPatterns(List<RzPresetPattern> patterns)
        {
            if (patterns != null)
            {
                RzPresetPatterns.Clear();
                foreach (RzPresetPattern pattern in patterns)
                {
                    UtilityFunctions.DummySerialize(pattern);   // Dummy serialize is required because fonts will not show unless
                                                                // some serialization has been done(BUG in WPF?)

                    LinearGradientBrush grad = UtilityFunctions.ToGradient(pattern.Pattern);
                    if (grad != null)
                    {
                        grad.Freeze();
                        RzPresetPatterns.Add(new GradientType.GradientType
                        {
                            Color = grad,
                            IsCustom = false
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Raised after every ActiveGradient change, carrying the new brush, which may be null.
        /// </summary>
        public event EventHandler<GradientChangedArgs> GradientChanged;

        /// <summary>
        /// No default value is supplied, so ActiveGradient starts as null.
        /// </summary>
        public static readonly DependencyProperty ActiveGradientProperty =
            DependencyProperty.Register("ActiveGradient", typeof(LinearGradientBrush), typeof(GradientColorSelectorControl),
            new PropertyMetadata(OnGradChanged));
        private List<RzPresetPattern> _PresetPatterns;
        ObservableCollection<GradientType.GradientType> RzPresetPatterns;

        public LinearGradientBrush ActiveGradient
        {
            get { return (LinearGradientBrush)GetValue(ActiveGradientProperty); }
            set { SetValue(ActiveGradientProperty, value); }
        }

        private static void OnGradChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            LinearGradientBrush newGrad = (LinearGradientBrush)e.NewValue;
            LinearGradientBrush oldGrad = (LinearGradientBrush)e.OldValue;

            // This compares brush references, not stop contents, so a new brush with identical
            // stops still counts as a change.
            if (newGrad != oldGrad)
            {
                ((GradientColorSelectorControl)d).OnGradientChanged(newGrad);
            }
        }

        /// <summary>
        /// Raised only while selectorColorStops_OnPatternChanged assigns ActiveGradient. It keeps
        /// OnGradientChanged from pushing the gradient back into the stop editor, whose setter
        /// would rebuild its sliders during the edit.
        /// </summary>
        bool callfromPatternChanged = false;


        void OnGradientChanged(LinearGradientBrush grad)
        {
            mainColorRect.Fill = grad;
            if (grad != null)
            {
                // The modify panel is hidden when the gradient has no stops.
                if (grad.GradientStops.Count == 0)
                    gradientModifyStack.Visibility = System.Windows.Visibility.Collapsed;
                else
                    gradientModifyStack.Visibility = System.Windows.Visibility.Visible;

                // TransPath is shown only for a non-null gradient while the control is enabled.
                if (IsEnabled)
                    TransPath.Visibility = System.Windows.Visibility.Visible;
                else
                    TransPath.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
                TransPath.Visibility = System.Windows.Visibility.Collapsed;

            OnGradientChanged(new GradientChangedArgs { Brush = grad });

            // This call updates the list selection and the custom entry whatever the source of the
            // change; the returned brush goes to the stop editor only when the change did not come
            // from it.
            SelectPattern(false);
            if (!callfromPatternChanged)
            {
                selectorColorStops.ActiveGradient = SelectPattern(false);
            }

        }

        private void ColorBorder_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The predefined colours are repopulated each time the popup opens.
            colorPopup.IsOpen = true;
            ColorSelector.PopulatePreDefinedColors(UtilityFunctions.GetAdvancedPresetColors());
        }


        private void selectorColorStops_OnPatternChanged(object sender, EventArgs e)
        {
            callfromPatternChanged = true;
            ActiveGradient = selectorColorStops.ActiveGradient;
            callfromPatternChanged = false;
        }


        private void ListBoxItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ListBoxItem item = sender as ListBoxItem;
            // The brush is read from the item template's bdrColor border rather than from the data
            // item. If that border is not found, nothing changes.
            Border brdFill = item.Template.FindName("bdrColor", item) as Border;
            if (brdFill != null)
            {
                ActiveGradient = brdFill.Background as LinearGradientBrush;
                // The direct assignment gives the stop editor the clicked brush even when clicking
                // the already active preset, which raises no property change callback.
                selectorColorStops.ActiveGradient = ActiveGradient;
            }
        }


        private void PropertiesClrCtl_ColorChanged(object sender, ColorPicker.EventArgs<System.Windows.Media.Color> e)
        {
            // Setting the selected stop's colour makes the stop editor raise OnPatternChanged,
            // which feeds back into ActiveGradient.
            selectorColorStops.StopColorValue = ((ColorPicker.ColorSelecctorForProperties)sender).Color;
        }

        private void selectorColorStops_OnSelectedStopChanged(object sender, EventArgs e)
        {
            // Copies the newly selected stop's colour into the picker, so both show the same stop.
            ColorSelector.Color = selectorColorStops.StopColorValue;
        }

        protected virtual void OnGradientChanged(GradientChangedArgs e)
        {
            // Copying the delegate to a local means a handler that unsubscribes after the null
            // check cannot cause a null invocation.
            EventHandler<GradientChangedArgs> handler = this.GradientChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

    }

    /// <summary>
    /// Carries the brush that ActiveGradient changed to, which can be null.
    /// </summary>
    public class GradientChangedArgs : EventArgs
    {
        public LinearGradientBrush Brush { get; set; }
    }
}
