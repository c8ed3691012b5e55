// Stand-in for GongSolutions.Wpf.DragDrop's drop adorners (see the project file): the insertion
// line between items and the highlight frame around a target item.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using LightingStudio.WPF.DragDrop;

namespace GongSolutions.Wpf.DragDrop
{
    public abstract class DropTargetAdorner : Adorner
    {
        protected DropTargetAdorner(UIElement adornedElement, IDropInfo dropInfo)
            : base(adornedElement)
        {
            DropInfo = dropInfo;
            IsHitTestVisible = false;
        }

        public IDropInfo DropInfo { get; private set; }

        /// <summary>Takes the latest drop position and redraws.</summary>
        public void Update(IDropInfo dropInfo)
        {
            DropInfo = dropInfo;
            InvalidateVisual();
        }

        protected Rect TargetItemBounds()
        {
            UIElement item = DropInfo.VisualTargetItem;
            if (item == null)
                return Rect.Empty;
            Point origin = item.TranslatePoint(new Point(), AdornedElement);
            return new Rect(origin, item.RenderSize);
        }
    }

    /// <summary>A line at the gap the items will be inserted into.</summary>
    public class DropTargetInsertionAdorner : DropTargetAdorner
    {
        private static readonly Pen LinePen = CreatePen();

        /// <summary>
        /// Raised with the insert index each time the line is placed; a listener (the macro editor)
        /// draws its own marker, so the adorner then draws nothing.
        /// </summary>
        public static event Action<int> OnDrawInsertionLine;

        public DropTargetInsertionAdorner(UIElement adornedElement, IDropInfo dropInfo)
            : base(adornedElement, dropInfo)
        {
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            Action<int> listener = OnDrawInsertionLine;
            if (listener != null)
            {
                listener(DropInfo.InsertIndex);
                return;
            }

            Rect bounds = TargetItemBounds();
            FrameworkElement target = AdornedElement as FrameworkElement;
            if (bounds.IsEmpty)
            {
                // Over no item: the line goes at the end of the list.
                double width = target != null ? target.ActualWidth : 0;
                double height = target != null ? target.ActualHeight : 0;
                drawingContext.DrawLine(LinePen, new Point(0, height - 1), new Point(width, height - 1));
                return;
            }
            bool after = DropInfo.InsertPosition.HasFlag(RelativeInsertPosition.AfterTargetItem);
            if (DropInfo.VisualTargetOrientation == Orientation.Vertical)
            {
                double y = after ? bounds.Bottom : bounds.Top;
                drawingContext.DrawLine(LinePen, new Point(bounds.Left, y), new Point(bounds.Right, y));
            }
            else
            {
                double x = after ? bounds.Right : bounds.Left;
                drawingContext.DrawLine(LinePen, new Point(x, bounds.Top), new Point(x, bounds.Bottom));
            }
        }

        private static Pen CreatePen()
        {
            Pen pen = new Pen(Brushes.Gray, 2);
            pen.Freeze();
            return pen;
        }
    }

    /// <summary>A frame around the item the data will be dropped into.</summary>
    public class DropTargetHighlightAdorner : DropTargetAdorner
    {
        public DropTargetHighlightAdorner(UIElement adornedElement, IDropInfo dropInfo)
            : base(adornedElement, dropInfo)
        {
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            Rect bounds = TargetItemBounds();
            if (bounds.IsEmpty)
                return;
            Pen pen = new Pen(Brushes.Gray, 2);
            drawingContext.DrawRoundedRectangle(null, pen, bounds, 2, 2);
        }
    }
}
