/*
 * Exposes a color chosen inside the control as the bindable SelectedColor dependency property.
 * When the nested selector raises a color change, its handler copies the selector's Color into
 * SelectedColor. Once loaded, the control looks up the help button in the expander's template.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ColorPicker;

namespace Ixtelin.Welbevia.PropertiesCustomColorControl
{
    /// <summary>
    /// Interaction logic for PropertiesCustomColorControl.xaml
    /// </summary>
    public partial class PropertiesCustomColorControl : UserControl
    {
        /// <summary>
        /// Registered without metadata, so the default is default(Color) and no change callback
        /// runs.
        /// </summary>
        public static readonly DependencyProperty SelectedColorProperty = DependencyProperty.Register("SelectedColor", typeof(Color),
                                                                                             typeof(PropertiesCustomColorControl));
        
        public PropertiesCustomColorControl()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(PropertiesCustomColorControl_Loaded);
        }

        public Color SelectedColor
        {
            get { return (Color)GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }

        /// <summary>
        /// Deferred to Loaded because the expander's template parts can be found only after the
        /// template is applied.
        /// </summary>
        void PropertiesCustomColorControl_Loaded(object sender, RoutedEventArgs e)
        {
            HookHelpBtnClickEvent();
        }

        void HookHelpBtnClickEvent()
        {
            Button btn = (Button)ColorExpander.Template.FindName("helpBtn", ColorExpander);

            btn.Click += new RoutedEventHandler(HelpBtn_Click);
        }

        private void HelpBtn_Click(object sender, RoutedEventArgs e)
        {
            return;
        }

        /// <summary>
        /// The sender is cast to ColorSelecctorForProperties, so this handler suits only that
        /// selector's ColorChanged event.
        /// </summary>
        void ColorSelecctorForProperties_ColorChanged(object sender, EventArgs<Color> e)
        {
            SelectedColor = ((ColorSelecctorForProperties)sender).Color;
        }
    }
}
