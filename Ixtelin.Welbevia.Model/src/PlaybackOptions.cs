/*
 * Describes one playback choice as an integer Id with display text, and passes each actual change
 * of either to OnPropertyChanged with its old and new value.
 */
using Ixtelin.Welbevia.Common;
namespace Ixtelin.Welbevia.Model
{
    public class PlaybackOptions : ObservableObjectModel
    {
        private string option;
        private int id;

        /// <summary>
        /// The class enforces no rule on Id and accepts any value, including duplicates;
        /// KeybindItem assigns 1 to 5 in list order.
        /// </summary>
        public int Id
        {
            get
            {
                return id;
            }

            set
            {
                if (id != value)
                {
                    var old = id;
                    id = value;
                    OnPropertyChanged(nameof(Id), old, value);
                }
            }
        }

        public string Option
        {
            get
            {
                return option;
            }

            set
            {
                if (option != value)
                {
                    var old = option;
                    option = value;
                    OnPropertyChanged(nameof(Option), old, value);
                }
            }
        }
    }
}
