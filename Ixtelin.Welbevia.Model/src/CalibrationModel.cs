/*
 * Holds calibration settings as observable state: a lift-off range, a collection of ZalriNo items,
 * and flags for sensor type, handedness and calibration style. Each setter stores the value and
 * passes the property name, old value and new value to OnPropertyChanged, but only when the value
 * differs. Assigning the same value again raises nothing.
 */
using Ixtelin.Welbevia.Common;
using System.Collections.ObjectModel;

namespace Ixtelin.Welbevia.Model
{
    public class CalibrationModel : ObservableObjectModel
    {
        double liftOffRange;
        ObservableCollection<ZalriNo> DeviceMatCollection;
        bool isZentevikSensor = false;
        /// <summary>
        /// Starts as right-handed, while the other two flags start false.
        /// </summary>
        bool isRightHanded = true;
        bool dAStyleCalibration = false;

        public CalibrationModel()
        {
            // Created here, so the getter returns a non-null collection until null is assigned
            // through the setter.
            DeviceMatCollection = new ObservableCollection<ZalriNo>();
        }
        public double LiftOffRange
        {
            get { return liftOffRange; }
            set
            {
                // An exact double comparison, so 0.5 replaced by 0.5000001 still counts as a
                // change and notifies.
                if (liftOffRange != value)
                {

                    // The old value is read before the field is overwritten, so that both values
                    // can be passed on.
                    var valOLD = liftOffRange;
                    liftOffRange = value;
                    OnPropertyChanged("LiftOffRange", valOLD, value);
                }
            }
        }

        public ObservableCollection<ZalriNo> GetDeviceMatCollection
        {         
            get { return DeviceMatCollection; }
            set
            {
                // Compares references only, so adding or removing items in the current collection
                // never passes through this setter.
                if (DeviceMatCollection != value)
                {
                    var vOLD = DeviceMatCollection;
                    DeviceMatCollection = value;
                    OnPropertyChanged("GetDeviceMatCollection", vOLD, value);
                }
            }
            
        }
        public bool IsZentevikSensor
        {
            get { return isZentevikSensor; }
            set
            {
                if (isZentevikSensor != value)
                {
                    var old = isZentevikSensor;
                    isZentevikSensor = value;
                    OnPropertyChanged("IsZentevikSensor", old, value);
                }
            }

        }
        public bool DAStyleCalibration
        {
            get { return dAStyleCalibration; }
            set
            {
                if (dAStyleCalibration != value)
                {
                    var old = dAStyleCalibration;
                    dAStyleCalibration = value;
                    OnPropertyChanged("DAStyleCalibration", old, value);
                }
            }

        }
        public bool IsRightHanded
        {
            get { return isRightHanded; }
            set
            {
                if (isRightHanded != value)
                {
                    var old = isRightHanded;
                    isRightHanded = value;
                    OnPropertyChanged("IsRightHanded", old, value);
                }
            }

        }
    }

    public enum MatType
    {
        /// <summary>
        /// The underlying values are 0 here and 1 for Custom.
        /// </summary>
        IxtelinMats,
        Custom
    }
}
