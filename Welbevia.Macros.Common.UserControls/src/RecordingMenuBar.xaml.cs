using Welbevia.Macros.Common.Utilities;
using System.Windows;

namespace Welbevia.Macros.Common.UserControls
{
    /// <summary>
    /// Represents RecordingMenuBar UserControl.
    /// </summary>
    public partial class RecordingMenuBar
    {
        public RecordingMenuBar()
        {
            InitializeComponent();
            // The subscription is never removed, so the shared event keeps this bar alive.
            InternalEvents.OnMouseLeftButtonDownWithinStopButton += InternalEvents_OnMouseLeftButtonDownWithinStopButton;
        }

        /// <summary>
        /// Determine if Mouse Down is over the StopButton.
        /// </summary>
        /// <param name="pt"></param>
        /// <returns></returns>
        private bool InternalEvents_OnMouseLeftButtonDownWithinStopButton(Point pt)
        {             
            // The point is ignored; the answer depends only on WPF's own mouse-over state of
            // StopButton.
            return StopButton.IsMouseOver;
        }
    }
}
