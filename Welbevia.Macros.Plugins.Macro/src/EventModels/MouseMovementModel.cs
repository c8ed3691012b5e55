/*
 * Macro event for a recorded pointer path. The points live in MouseMovementPoints, and the event's
 * length is the sum of their delays, which Duration both reads and rescales.
 */
using System;
using System.Collections.ObjectModel;
using Welbevia.Macros.Plugins.Macro.EventViewModels;
using Welbevia.Macros.Common.TranslationHelper;

namespace Welbevia.Macros.Plugins.Macro.EventModels
{
    internal class MouseMovementModel : IMacroEventModel
    {
        public int Delay { set; get; }

        public string Type { get; } = "MouseMovement";

        public ObservableCollection<MouseMovementPointViewModel> MouseMovementPoints { get; set; } = new ObservableCollection<MouseMovementPointViewModel>();

        public string Description { get { return TranslationManager.Instance.Translate("MacroEventMovement") as string; } }

        public MouseMovementModel()
        {
        }

        /// <summary>
        /// Setting rewrites the point delays so they total the new value, with rounding leftovers
        /// going to the first point; with no points the set is ignored.
        /// </summary>
        public int Duration
        {
            get
            {
                int time = 0;

                foreach (var movementPoint in MouseMovementPoints)
                {
                    time += movementPoint.Delay;
                }

                return time;
            }
            set
            {
                if (MouseMovementPoints.Count == 0)
                    return;

                int tmpTime = 0;

                if (value == 0)
                {
                    foreach (var movementPoint in MouseMovementPoints)
                    {
                        movementPoint.Delay = 0;
                    }
                }
                else if (Duration == 0)
                {
                    // When all delays are zero, the value is split evenly by integer division.
                    // Example: 10 over 3 points gives 3 each, and the first point then gets 4.
                    var delayPerPoint = Convert.ToInt32(value / MouseMovementPoints.Count);

                    foreach (var movementPoint in MouseMovementPoints)
                    {
                        movementPoint.Delay = delayPerPoint;
                        tmpTime += delayPerPoint;
                    }
                }
                else
                {
                    // Otherwise each delay is scaled and rounded with Convert.ToInt32, which
                    // rounds halves to even. Example: delays 5 and 5 set to 15 scale to 7.5 each
                    // and both round to 8, for a total of 16; the first point then ends at 7.
                    double modifier = value / (double)Duration;

                    foreach (var movementPoint in MouseMovementPoints)
                    {
                        int newDelay = Convert.ToInt32(movementPoint.Delay * modifier);

                        movementPoint.Delay = newDelay;
                        tmpTime += newDelay;
                    }
                }

                // Adds the difference between the target and the rounded sum, which can be
                // negative, so the delays always add up to value.
                MouseMovementPoints[0].Delay += value - tmpTime;
            }
        }

        public MouseMovementPointViewModel SelectedPoint{ get; set; }
    }
}
