/*
 * Describes one LED cell by row and column, with selection and mapping flags, a colour and an
 * effect stored as a plain object.
 */
using Contract.LightingEffectsLib;
using System.Windows.Media;

namespace Ixtelin.Welbevia.Common
{
    public class DeviceLED
    {
        public int Row { get; set; }
        public int Column { get; set; }
        public bool IsSelected { get; set; }
        public bool IsMapped { get; set; }
        public Color AssignedColor { get; set; }
        public object AssignedEffect { get; set; }
        /// <summary>
        /// Creates an unmapped cell at row 0, column 0 with a placeholder effect; AssignedColor
        /// stays default(Color), with all channels at 0.
        /// </summary>
        public DeviceLED()
        {
            this.Row = 0;
            this.Column = 0;
            this.IsMapped = false;
            this.AssignedEffect = new object();
        }
        /// <summary>
        /// Marks the cell as mapped and leaves IsSelected false.
        /// </summary>
        public DeviceLED(int row, int column, object assignedEffect) {
            this.Row = row;
            this.Column = column;
            this.IsMapped = true;
            this.AssignedEffect = assignedEffect;
        }

        public DeviceLED(int row, int column, object assignedEffect, bool isSelected, bool isMapped)
        {
            this.Row = row;
            this.Column = column;
            this.IsSelected = isSelected;
            this.IsMapped = isMapped;
            this.AssignedEffect = assignedEffect;
        }

    }
}
