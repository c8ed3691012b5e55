using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Ixtelin.Welbevia.CustomCircleButton
{
    /// <summary>
    /// A round button that marks one device button. Its text follows the ButtonKey of the button
    /// model in its DataContext (ButtonAssignmentPopup.MainWindow binds it to its ButtonModel)
    /// unless Content is set directly.
    /// </summary>
    public class CustomCircle : Button
    {
        public CustomCircle()
        {
            this.Template = CreateCircleTemplate();
            this.SetBinding(ContentProperty, new Binding("ButtonKey"));
        }

        /// <summary>
        /// An ellipse in the button's Background/BorderBrush with the content centred on top.
        /// </summary>
        private static ControlTemplate CreateCircleTemplate()
        {
            FrameworkElementFactory grid = new FrameworkElementFactory(typeof(Grid));

            FrameworkElementFactory ellipse = new FrameworkElementFactory(typeof(Ellipse));
            ellipse.SetValue(Shape.FillProperty, new TemplateBindingExtension(BackgroundProperty));
            ellipse.SetValue(Shape.StrokeProperty, new TemplateBindingExtension(BorderBrushProperty));
            ellipse.SetValue(Shape.StrokeThicknessProperty, 1.0);
            grid.AppendChild(ellipse);

            FrameworkElementFactory content = new FrameworkElementFactory(typeof(ContentPresenter));
            content.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Center);
            content.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);
            grid.AppendChild(content);

            ControlTemplate template = new ControlTemplate(typeof(CustomCircle));
            template.VisualTree = grid;
            return template;
        }
    }
}
