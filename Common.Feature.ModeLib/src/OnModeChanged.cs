/*
 * Handler signature for the mode events: it takes the affected device and returns nothing.
 */
using Contract.Common;

namespace Common.Feature.ModeLib
{
    public delegate void OnModeChanged(Device device);
}
