// Stand-in for the GongSolutions.Wpf.DragDrop library (published here under the name its lighting
// studio callers use, LightingStudio.WPF.DragDrop): the drop-target and drag/drop information
// contracts. See the project file for the two names.
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace LightingStudio.WPF.DragDrop
{
    /// <summary>Something that decides what a drag over an element means and performs the drop.</summary>
    public interface IDropTarget
    {
        /// <summary>Sets Effects (None refuses) and, optionally, the DropTargetAdorner to show.</summary>
        void DragOver(IDropInfo dropInfo);

        void Drop(IDropInfo dropInfo);
    }

    /// <summary>Where the drag started and what it carries.</summary>
    public interface IDragInfo
    {
        object Data { get; set; }

        Point DragStartPosition { get; }

        MouseButton MouseButton { get; }

        DragDropEffects Effects { get; set; }

        IEnumerable SourceCollection { get; }

        int SourceIndex { get; }

        object SourceItem { get; }

        IEnumerable SourceItems { get; }

        UIElement VisualSource { get; }

        UIElement VisualSourceItem { get; }

        /// <summary>The key state that turns a move into a copy (none by default).</summary>
        DragDropKeyStates DragDropCopyKeyState { get; }

        /// <summary>The DragDropContext of the source element.</summary>
        string DragDropContext { get; }
    }

    /// <summary>Where the dragged data is over the target and what the handler chose.</summary>
    public interface IDropInfo
    {
        object Data { get; }

        IDragInfo DragInfo { get; }

        Point DropPosition { get; }

        /// <summary>The adorner type to show (DropTargetAdorners.Insert or .Highlight), or null.</summary>
        Type DropTargetAdorner { get; set; }

        DragDropEffects Effects { get; set; }

        int InsertIndex { get; }

        /// <summary>The insert index in the unfiltered source collection (differs under a filtered view).</summary>
        int UnfilteredInsertIndex { get; }

        IEnumerable TargetCollection { get; }

        object TargetItem { get; }

        UIElement VisualTarget { get; }

        UIElement VisualTargetItem { get; }

        Orientation VisualTargetOrientation { get; }

        RelativeInsertPosition InsertPosition { get; }

        DragDropKeyStates KeyStates { get; }

        bool IsSameDragDropContextAsSource { get; }
    }

    /// <summary>Where the pointer is relative to the target item.</summary>
    [Flags]
    public enum RelativeInsertPosition
    {
        None = 0,
        BeforeTargetItem = 1,
        AfterTargetItem = 2,
        TargetItemCenter = 4
    }

    /// <summary>The adorners a drop handler can ask for.</summary>
    public static class DropTargetAdorners
    {
        /// <summary>A frame around the target item (dropping into it).</summary>
        public static Type Highlight
        {
            get { return typeof(GongSolutions.Wpf.DragDrop.DropTargetHighlightAdorner); }
        }

        /// <summary>A line between items (dropping between them).</summary>
        public static Type Insert
        {
            get { return typeof(GongSolutions.Wpf.DragDrop.DropTargetInsertionAdorner); }
        }
    }
}
