/*
 * User control carrying a device and a Packing flag, with no logic.
 */
using System.Windows;
using System.Windows.Controls;
using Contract.Common;

namespace Ixtelin.Welbevia.BatteryIndicator
{
    public class LocaterButton : UserControl
    {
        public Device CurrentDevice { get; set; }

        public bool Packing { get; set; }
    }
}
