using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Ixtelin.Welbevia.GradientColorSelectorControl
{
    public class SelectionDependentSlider : Slider
    {
        override protected void OnThumbDragCompleted(DragCompletedEventArgs e)
        {
        /*
         * This cold be aggravating, since you cannot see the actual slider thumb position
         * when it starts dragging beyond the limit. On mouse release it will snap into
         * the most boundary/limit spot.
         * */
            if (IsSelectionRangeEnabled)
            {
                // Value 1 is left alone so an end stop may sit on the edge even when SelectionEnd
                // is 1.
                if (Value >= SelectionEnd && Value != 1)
                {
                    // Snaps back 0.02 inside the allowed range so the next drag is not blocked at
                    // once by the checks in OnThumbDragDelta.
                    Value = SelectionEnd - 0.02;
                }

                if (Value <= SelectionStart && Value != 0)
                {
                    Value = SelectionStart + 0.02;
                }
            }
            base.OnThumbDragCompleted(e);
        }


        override protected void OnThumbDragDelta(DragDeltaEventArgs e)
        {
    
            if (IsSelectionRangeEnabled)
            {
                // At a limit only the movement that would pass it is swallowed; dragging back into
                // range still works.
                if (Value >= SelectionEnd)
                {
                    if (e.HorizontalChange > 0)
                    {
                        e.Handled = true;
                        return;
                    }
                }
                if (Value <= SelectionStart)
                {
                    if (e.HorizontalChange < 0)
                    {
                        e.Handled = true;
                        return;
                    }
                }
            }

            base.OnThumbDragDelta(e);
        }
    }
}
