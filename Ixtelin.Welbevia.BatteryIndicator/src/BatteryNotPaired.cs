/*
 * User control exposing the device it is shown for, with no logic.
 */
using System.Windows;
using System.Windows.Controls;
using Contract.Common;


namespace Ixtelin.Welbevia.BatteryIndicator
{
    public class BatteryNotPaired : UserControl
    {
        public Device CurrentDevice { get; set; }
    }
}
