#region << Using >>

using Ixtelin.Welbevia.Common;
using System.Collections.ObjectModel;

#endregion

namespace Ixtelin.Welbevia.Model
{
    /// <summary>
    /// Holds the stage list and a stage count. The two are separate values and setting one does not
    /// update the other.
    /// </summary>
    public class SensitivityStagesModel : ObservableObjectModel
    {
        #region << Private Fields >>

        /// <summary>
        /// Starts at 0 and is not derived from Stages.Count.
        /// </summary>
        private int noOfStages;
        private ObservableCollection<StageModel> stages;

        #endregion << Private Fields >>

        #region << Public Properties >>

        /// <summary>
        /// Gets or sets the different stages that are available in the application
        /// </summary>
        public ObservableCollection<StageModel> Stages {
            get { return stages; }
            set {
                if (stages != value) {
                    var tempValue = stages;
                    this.stages = value;
                    OnPropertyChanged("Stages", tempValue, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the total number of stages that are available in the application
        /// </summary>
        public int NoOfStages {
            get { return noOfStages; }
            set {
                if (noOfStages != value) {
                    var tempValue = noOfStages;
                    this.noOfStages = value;
                    OnPropertyChanged("NoOfStages", tempValue, value);
                }
            }
        }

        #endregion << Public Properties >>

        #region << Constructors >>
        /// <summary>
        /// Stages starts empty rather than null, so callers can add to it without checking.
        /// </summary>
        public SensitivityStagesModel() {
            stages = new ObservableCollection<StageModel>();
        }
        #endregion << Constructors >>
    }
}
