/*
 * Shows a templated content element in an element's adorner layer while an attached flag is on.
 * Setting the template creates one ContentPresenter per element on first use and keeps it in a
 * private attached property. Turning visibility on wraps that presenter in a new adorner host and
 * adds it to the layer, and turning it off removes the host and lets go of the presenter. The
 * presenter outlives each host, so a template or DataContext given to it stays in place across
 * hide and show.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace Ixtelin.Welbevia.CommonResources.Common
{
    /// <summary>
    /// Attached properties that show a piece of UI over an element in its adorner layer, e.g. the
    /// device list that drops down under a tab of the tab menu:
    ///   Adorners.Template   the content to show (a DataTemplate; its DataContext is set by the caller),
    ///   Adorners.IsVisible  shows or hides it,
    ///   GetInteranlAdorner  the shown content element, to give it a DataContext.
    /// The content is placed under the element's bottom-left corner.
    /// </summary>
    public static class Adorners
    {
        /// <summary>
        /// Changing this swaps the template of the existing presenter in place, so a shown adorner
        /// updates without being hidden and shown again.
        /// </summary>
        public static readonly DependencyProperty TemplateProperty = DependencyProperty.RegisterAttached(
            "Template", typeof(DataTemplate), typeof(Adorners), new PropertyMetadata(null, OnTemplateChanged));

        public static readonly DependencyProperty IsVisibleProperty = DependencyProperty.RegisterAttached(
            "IsVisible", typeof(bool), typeof(Adorners), new PropertyMetadata(false, OnIsVisibleChanged));

        /// <summary>
        /// One presenter per element, made by whichever of OnTemplateChanged or Show runs first and
        /// then reused.
        /// </summary>
        private static readonly DependencyProperty InternalAdornerProperty = DependencyProperty.RegisterAttached(
            "InternalAdorner", typeof(ContentPresenter), typeof(Adorners), new PropertyMetadata(null));

        /// <summary>
        /// The host now in the layer, or null while hidden; Show and Hide check it so that a
        /// repeated call does nothing.
        /// </summary>
        private static readonly DependencyProperty HostProperty = DependencyProperty.RegisterAttached(
            "Host", typeof(ContentHostAdorner), typeof(Adorners), new PropertyMetadata(null));

        public static DataTemplate GetTemplate(DependencyObject d)
        {
            return (DataTemplate)d.GetValue(TemplateProperty);
        }

        public static void SetTemplate(DependencyObject d, DataTemplate value)
        {
            d.SetValue(TemplateProperty, value);
        }

        public static bool GetIsVisible(DependencyObject d)
        {
            return (bool)d.GetValue(IsVisibleProperty);
        }

        public static void SetIsVisible(UIElement element, bool value)
        {
            element.SetValue(IsVisibleProperty, value);
        }

        /// <summary>The content element shown over d (made from its Template), or null when it has none.</summary>
        public static object GetInteranlAdorner(DependencyObject d)
        {
            // The presenter exists once Template has been set or the element has first been shown;
            // callers give it a DataContext through this.
            return d == null ? null : d.GetValue(InternalAdornerProperty);
        }

        private static void OnTemplateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ContentPresenter content = (ContentPresenter)d.GetValue(InternalAdornerProperty);
            if (content == null)
            {
                content = new ContentPresenter();
                d.SetValue(InternalAdornerProperty, content);
            }
            content.ContentTemplate = (DataTemplate)e.NewValue;
        }

        private static void OnIsVisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = d as UIElement;
            // Only UIElements can be adorned, so the flag on any other object is ignored.
            if (element == null)
                return;
            if ((bool)e.NewValue)
                Show(element);
            else
                Hide(element);
        }

        private static void Show(UIElement element)
        {
            if (element.GetValue(HostProperty) != null)
                return;
            var content = (ContentPresenter)element.GetValue(InternalAdornerProperty);
            if (content == null)
            {
                content = new ContentPresenter();
                element.SetValue(InternalAdornerProperty, content);
            }
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(element);
            // With no adorner layer above the element, for instance before it is in a window,
            // nothing is shown and no host is recorded.
            if (layer == null)
                return;
            var host = new ContentHostAdorner(element, content);
            layer.Add(host);
            element.SetValue(HostProperty, host);
        }

        private static void Hide(UIElement element)
        {
            var host = (ContentHostAdorner)element.GetValue(HostProperty);
            if (host == null)
                return;
            AdornerLayer.GetAdornerLayer(element)?.Remove(host);
            // The presenter can have only one visual parent, so this host must let go of it;
            // otherwise the next Show could not add it to a new host.
            host.Detach();
            element.ClearValue(HostProperty);
        }

        /// <summary>Hosts the content element in the adorner layer, below the adorned element.</summary>
        private sealed class ContentHostAdorner : Adorner
        {
            private FrameworkElement _content;

            public ContentHostAdorner(UIElement adornedElement, FrameworkElement content) : base(adornedElement)
            {
                _content = content;
                AddVisualChild(_content);
            }

            public void Detach()
            {
                RemoveVisualChild(_content);
                _content = null;
            }

            /// <summary>
            /// Zero children after Detach keeps WPF from reaching the released presenter through
            /// this host.
            /// </summary>
            protected override int VisualChildrenCount => _content == null ? 0 : 1;

            protected override Visual GetVisualChild(int index)
            {
                return _content;
            }

            protected override Size MeasureOverride(Size constraint)
            {
                // Infinite room lets the content take its own desired size instead of being
                // limited to the adorned element's size.
                _content?.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                return _content?.DesiredSize ?? new Size();
            }

            protected override Size ArrangeOverride(Size finalSize)
            {
                if (_content != null)
                {
                    // Places the content just below the element: for an element 30 high and
                    // content of desired size 200 by 120, the content is arranged at x 0, y 30,
                    // 200 wide and 120 high.
                    double top = AdornedElement.RenderSize.Height;
                    _content.Arrange(new Rect(new Point(0, top), _content.DesiredSize));
                }
                return finalSize;
            }
        }
    }
}
