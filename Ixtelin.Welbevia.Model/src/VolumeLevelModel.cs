namespace Ixtelin.Welbevia.Model
{
    /// <summary>
    /// Represents a data model for a volume level.
    /// </summary>

    public partial class VolumeLevelModel : Ixtelin.Welbevia.Common.ObservableObjectModel
    {
        /// <summary>
        /// Gets or sets a value indicating whether the model is enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if the model is enabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsEnabled
        {
            get
            {
                return isEnabled;
            }
            set
            {
                // Listeners are notified on every assignment, including one that repeats the
                // current value.
                isEnabled = value;
                OnPropertyChanged<bool>("IsEnabled");
            }
        }

        /// <summary>
        /// Gets or sets the volume level.
        /// </summary>
        public int Level
        {
            get
            {
                return level;
            }
            set
            {
                // Any int is stored as given, with no range check, and every assignment raises the
                // notification, even when the value is unchanged.
                level = value;
                OnPropertyChanged<int>("Level");
            }
        }

        /// <summary>
        /// Initializes a new instance of the VolumeLevelModel class.
        /// </summary>
        public VolumeLevelModel()
        {
            // The fields are set directly, so building the model raises no change notifications.
            isEnabled = false;
            level = 50;
        }
    }
}
