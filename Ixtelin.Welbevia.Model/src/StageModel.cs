/*
 * Holds a sensitivity stage's X and Y values and whether separate X/Y sensitivity is enabled,
 * raising a change notification with the old and new value whenever a property actually changes.
 */
#region << Using >>

using Ixtelin.Welbevia.Common;

#endregion

namespace Ixtelin.Welbevia.Model
{

    public class StageModel : ObservableObjectModel
    {
        #region << Private Fields >>

        private int xValue;
        private int yValue;
        private bool isXYSensitivityEnabled;

        #endregion << Private Fields >>

        #region << Public Properties >>

        /// <summary>
        /// Gets or sets the X value of the stage
        /// </summary>
        public int XValue {
            get { return xValue; }
            set {
                if (xValue != value) {
                    var tempValue = xValue;
                    this.xValue = value;
                    OnPropertyChanged("XValue", tempValue, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the Y value of the stage
        /// </summary>
        public int YValue {
            get { return yValue; }
            set {
                if (yValue != value) {
                    var tempValue = yValue;
                    this.yValue = value;
                    OnPropertyChanged("YValue", tempValue, value);
                }
            }
        }

        /// <summary>
        /// When this is disabled, XValue and YValue are still stored independently; this class does
        /// not keep them equal.
        /// </summary>
        public bool IsXYSensitivityEnabled {
            get { return this.isXYSensitivityEnabled; }
            set {
                if(isXYSensitivityEnabled != value) {
                    var tempValue = this.isXYSensitivityEnabled;
                    this.isXYSensitivityEnabled = value;
                    OnPropertyChanged("IsXYSensitivityEnabled", tempValue, value);
                }
            }
        }
        #endregion << Public Properties >>

        #region << Constructors >>
        /// <summary>
        /// A new stage starts at 800 for both X and Y with separate X/Y sensitivity off. Fields are
        /// written directly, so construction raises no notifications.
        /// </summary>
        public StageModel() {
            this.isXYSensitivityEnabled = false;
            this.xValue = 800;
            this.yValue = 800;
        }
        #endregion << Constructors >>
    }
}
