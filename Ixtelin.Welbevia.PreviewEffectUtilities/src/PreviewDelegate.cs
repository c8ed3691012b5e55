/*
 * Debounces preview requests: each SetPreview call restarts a shared 50 ms timer, and the event is
 * raised only once the calls pause for that long. Reading Instance creates the timer, so
 * SetPreview does nothing before that or after Dispose. Dispose clears both the timer and the
 * instance, so the next Instance read builds a new one without the old subscribers.
 */
using System.Timers;

namespace Ixtelin.Welbevia.PreviewEffectUtilities
{
    /// <summary>
    /// SetPreview Delegate
    /// </summary>
    public class PreviewDelegate: System.IDisposable
    {
        private const int DELAY = 50;
        private static System.Timers.Timer _t;
        /// <summary>
        /// SetPreviewEvent Event
        /// </summary>
        public event SetPreviewEvent OnSetPreviewEvent;

        /// <summary>
        /// Frame Delay in ms
        /// </summary>
        public static int FrameTime { get; private set; } = 40;

        private static PreviewDelegate instance;
        private static object syncRoot = new object();
        /// <summary>
        /// Singleton access for Preview Delegate
        /// </summary>
        public static PreviewDelegate Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        // Checked again under the lock so that two threads racing past the first
                        // check build only one instance.
                        if (instance == null)
                        {
                            instance = new PreviewDelegate();
                        }
                    }
                }
                return instance;
            }
        }


        /// <summary>
        /// Instantiates a preview delegate
        /// </summary>
        private PreviewDelegate()
        {
            _t = new System.Timers.Timer(DELAY)
            {
                AutoReset = true
            };
            _t.Elapsed += _t_Elapsed;
        }

        private void _t_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Stopping here cancels AutoReset, so the event fires once per burst of calls, on a
            // timer thread.
            _t.Stop();
            OnSetPreviewEvent?.Invoke();
        }

        /// <summary>
        /// Sets the Preview Delegate
        /// </summary>
        /// <returns>void</returns>
        public static void SetPreview()
        {
            if (_t == null)
                return;
            // Restarting resets the countdown: calls at 0 and 30 ms raise the event near 80 ms.
            _t.Stop();
            _t.Start();           
        }

        #region IDisposable Support

        /// <summary>
        /// Disposes the PreviewDelegate
        /// </summary>
        public void Dispose()
        {
            if (_t == null)
                return;
            _t.Stop();
            _t.Elapsed -= _t_Elapsed;
            _t.Dispose();
            _t = null;
            instance = null;
        }

        #endregion

    }
}
