/*
 * Carries an update count; the manager passes 0 when preparing for an update.
 */
using System;

namespace Common.BrisaRia.Updates
{
    public class UpdatesEventArgs : EventArgs
    {
        public int Count { get; set; }

        public UpdatesEventArgs(int count)
        {
            Count = count;
        }
    }
}
