/*
 * Stores a mousepad's name, number and calibration flag as an observable model. Each setter
 * ignores a value equal to the current one; otherwise it stores the new value and passes the old
 * and new values to OnPropertyChanged. Setting the name can also change the pad number, but it
 * writes the field directly, so PadNumber reports no change.
 */
using System;
using Ixtelin.Welbevia.Common;

namespace Ixtelin.Welbevia.Model
{
    public class MousepadModel : ObservableObjectModel
    {
        #region Private fields
        private string mousepadName;
        private uint padNumber;
        private bool isCalibrated;
        #endregion

        #region constructors
        public MousepadModel() : base()
        {
            isCalibrated = false;
        }
        #endregion

        #region Properties
        public uint PadNumber
        {
            get { return padNumber; }
            set
            {
                if (padNumber != value)
                {
                    uint oldValue = padNumber;
                    padNumber = value;
                    OnPropertyChanged<uint>(nameof(PadNumber), oldValue, value);
                }
            }
        }
        public string MousepadName
        {
            get { return mousepadName; }
            set
            {
                if(mousepadName != value)
                {
                    if(value != null)
                    {
                        // The trimmed name must split into exactly two parts: "Pad 3" sets
                        // padNumber to 3, "Pad X" sets it to 0 because TryParse fails, and "Pad
                        // 3" (double space) gives three parts and leaves it unchanged.
                        var name = value.Trim().Split(' ');
                        if(name.Length == 2)
                            uint.TryParse(name[1], out padNumber);
                    }
                    // The old name is saved before the field is overwritten so the notification
                    // can report both values.
                    string oldValue = mousepadName;
                    mousepadName = value;
                    OnPropertyChanged<string>(nameof(MousepadName), oldValue, value);
                }
            }
        }
        public bool IsCalibrated
        {
            get { return isCalibrated; }
            set
            {
                if(isCalibrated != value)
                {
                    bool oldValue = isCalibrated;
                    isCalibrated = value;
                    OnPropertyChanged(nameof(IsCalibrated), oldValue, value);
                }
            }
        }
        #endregion
    }
}
