// Stand-in for GongSolutions.Wpf.DragDrop's DragDrop attached properties: the engine that turns
// mouse and WPF drag events on an element into IDragInfo/IDropInfo calls (see the project file).
using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using LightingStudio.WPF.DragDrop;

namespace GongSolutions.Wpf.DragDrop
{
    /// <summary>
    /// Unlike the library, which asks a DragHandler (an IDragSource, DefaultDragHandler when unset)
    /// whether and how a drag starts, this stub has no drag handler. A left press on an item,
    /// followed by a move past the system drag distance, starts a drag with Copy and Move effects
    /// whenever no other drag is running.
    /// </summary>
    public static class DragDrop
    {
        /// <summary>The data format the dragged IDragInfo.Data travels under.</summary>
        public const string DataFormat = "GongSolutions.Wpf.DragDrop";

        private static DragInfo pendingDrag;
        private static DragInfo currentDrag;
        private static DropTargetAdorner currentAdorner;

        /// <summary>Raised when a drag leaves a drop target (or the drop ends) without it being handled there.</summary>
        public static event Action OnDropLeaveEvent;

        #region Attached properties

        public static readonly DependencyProperty IsDragSourceProperty =
            DependencyProperty.RegisterAttached("IsDragSource", typeof(bool), typeof(DragDrop), new UIPropertyMetadata(false, IsDragSourceChanged));

        public static bool GetIsDragSource(UIElement target)
        {
            return (bool)target.GetValue(IsDragSourceProperty);
        }

        public static void SetIsDragSource(UIElement target, bool value)
        {
            target.SetValue(IsDragSourceProperty, value);
        }

        public static readonly DependencyProperty IsDropTargetProperty =
            DependencyProperty.RegisterAttached("IsDropTarget", typeof(bool), typeof(DragDrop), new UIPropertyMetadata(false, IsDropTargetChanged));

        public static bool GetIsDropTarget(UIElement target)
        {
            return (bool)target.GetValue(IsDropTargetProperty);
        }

        public static void SetIsDropTarget(UIElement target, bool value)
        {
            target.SetValue(IsDropTargetProperty, value);
        }

        /// <summary>The IDropTarget asked about drags over the element (DefaultDropHandler if unset).</summary>
        public static readonly DependencyProperty DropHandlerProperty =
            DependencyProperty.RegisterAttached("DropHandler", typeof(IDropTarget), typeof(DragDrop));

        public static IDropTarget GetDropHandler(UIElement target)
        {
            return (IDropTarget)target.GetValue(DropHandlerProperty);
        }

        public static void SetDropHandler(UIElement target, IDropTarget value)
        {
            target.SetValue(DropHandlerProperty, value);
        }

        /// <summary>Drags only count as "same context" between elements with the same context name.</summary>
        public static readonly DependencyProperty DragDropContextProperty =
            DependencyProperty.RegisterAttached("DragDropContext", typeof(string), typeof(DragDrop), new UIPropertyMetadata(string.Empty));

        public static string GetDragDropContext(UIElement target)
        {
            return target == null ? string.Empty : (string)target.GetValue(DragDropContextProperty);
        }

        public static void SetDragDropContext(UIElement target, string value)
        {
            target.SetValue(DragDropContextProperty, value);
        }

        public static readonly DependencyProperty DragDropCopyKeyStateProperty =
            DependencyProperty.RegisterAttached("DragDropCopyKeyState", typeof(DragDropKeyStates), typeof(DragDrop), new UIPropertyMetadata(DragDropKeyStates.None));

        public static DragDropKeyStates GetDragDropCopyKeyState(UIElement target)
        {
            return target == null ? DragDropKeyStates.None : (DragDropKeyStates)target.GetValue(DragDropCopyKeyStateProperty);
        }

        public static void SetDragDropCopyKeyState(UIElement target, DragDropKeyStates value)
        {
            target.SetValue(DragDropCopyKeyStateProperty, value);
        }

        #endregion

        private static void IsDragSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UIElement element = d as UIElement;
            if (element == null)
                return;
            element.PreviewMouseLeftButtonDown -= DragSource_PreviewMouseLeftButtonDown;
            element.PreviewMouseLeftButtonUp -= DragSource_PreviewMouseLeftButtonUp;
            element.PreviewMouseMove -= DragSource_PreviewMouseMove;
            if ((bool)e.NewValue)
            {
                element.PreviewMouseLeftButtonDown += DragSource_PreviewMouseLeftButtonDown;
                element.PreviewMouseLeftButtonUp += DragSource_PreviewMouseLeftButtonUp;
                element.PreviewMouseMove += DragSource_PreviewMouseMove;
            }
        }

        private static void IsDropTargetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UIElement element = d as UIElement;
            if (element == null)
                return;
            element.PreviewDragEnter -= DropTarget_PreviewDragOver;
            element.PreviewDragOver -= DropTarget_PreviewDragOver;
            element.PreviewDragLeave -= DropTarget_PreviewDragLeave;
            element.PreviewDrop -= DropTarget_PreviewDrop;
            if ((bool)e.NewValue)
            {
                element.AllowDrop = true;
                element.PreviewDragEnter += DropTarget_PreviewDragOver;
                element.PreviewDragOver += DropTarget_PreviewDragOver;
                element.PreviewDragLeave += DropTarget_PreviewDragLeave;
                element.PreviewDrop += DropTarget_PreviewDrop;
            }
            else
            {
                element.AllowDrop = false;
            }
        }

        private static void DragSource_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A press on a scroll bar or other non-item part starts no drag.
            DragInfo info = new DragInfo(sender, e);
            pendingDrag = info.SourceItem != null ? info : null;
        }

        private static void DragSource_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            pendingDrag = null;
        }

        private static void DragSource_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            DragInfo info = pendingDrag;
            if (info == null || e.LeftButton != MouseButtonState.Pressed || currentDrag != null)
                return;
            Point position = e.GetPosition((IInputElement)sender);
            if (Math.Abs(position.X - info.DragStartPosition.X) < SystemParameters.MinimumHorizontalDragDistance &&
                Math.Abs(position.Y - info.DragStartPosition.Y) < SystemParameters.MinimumVerticalDragDistance)
                return;

            pendingDrag = null;
            info.Effects = info.Data != null ? DragDropEffects.Copy | DragDropEffects.Move : DragDropEffects.None;
            if (info.Effects == DragDropEffects.None)
                return;

            currentDrag = info;
            try
            {
                // No adorner of the dragged items follows the pointer in this stub, whereas the
                // library can show one through UseDefaultDragAdorner or DragAdornerTemplate.
                DataObject data = new DataObject(DataFormat, info.Data);
                System.Windows.DragDrop.DoDragDrop((DependencyObject)sender, data, info.Effects);
            }
            finally
            {
                currentDrag = null;
                RemoveAdorner();
            }
        }

        private static void DropTarget_PreviewDragOver(object sender, DragEventArgs e)
        {
            UIElement target = sender as UIElement;
            DropInfo dropInfo = new DropInfo(sender, e, currentDrag);
            IDropTarget handler = GetDropHandler(target) ?? DefaultDropHandler.Instance;
            handler.DragOver(dropInfo);

            e.Effects = dropInfo.Effects;
            e.Handled = true;
            ShowAdorner(dropInfo);
        }

        private static void DropTarget_PreviewDragLeave(object sender, DragEventArgs e)
        {
            RemoveAdorner();
            Action leave = OnDropLeaveEvent;
            if (leave != null)
                leave();
            e.Handled = true;
        }

        private static void DropTarget_PreviewDrop(object sender, DragEventArgs e)
        {
            UIElement target = sender as UIElement;
            DropInfo dropInfo = new DropInfo(sender, e, currentDrag);
            IDropTarget handler = GetDropHandler(target) ?? DefaultDropHandler.Instance;
            RemoveAdorner();
            // Asked once more so the handler's effects decide whether the drop is taken.
            handler.DragOver(dropInfo);
            if (dropInfo.Effects != DragDropEffects.None)
                handler.Drop(dropInfo);
            else
            {
                Action leave = OnDropLeaveEvent;
                if (leave != null)
                    leave();
            }
            e.Effects = dropInfo.Effects;
            // Left unhandled so the target's own Drop handler still runs after the move.
        }

        private static void ShowAdorner(DropInfo dropInfo)
        {
            Type wanted = dropInfo.DropTargetAdorner;
            if (wanted == null || dropInfo.Effects == DragDropEffects.None || dropInfo.VisualTarget == null)
            {
                RemoveAdorner();
                return;
            }
            if (currentAdorner != null && currentAdorner.GetType() == wanted && currentAdorner.AdornedElement == dropInfo.VisualTarget)
            {
                currentAdorner.Update(dropInfo);
                return;
            }
            RemoveAdorner();
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(dropInfo.VisualTarget);
            if (layer == null)
                return;
            currentAdorner = (DropTargetAdorner)Activator.CreateInstance(wanted, dropInfo.VisualTarget, dropInfo);
            layer.Add(currentAdorner);
        }

        private static void RemoveAdorner()
        {
            if (currentAdorner == null)
                return;
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(currentAdorner.AdornedElement);
            if (layer != null)
                layer.Remove(currentAdorner);
            currentAdorner = null;
        }
    }
}
