/*
 * Holds an equalizer's game-switch flag, selected preset and preset band list, and calls the base
 * class's OnPropertyChanged after each property assignment.
 */
using Ixtelin.Welbevia.Common;
using System.Collections.Generic;
using System.Linq;

namespace Ixtelin.Welbevia.Model
{
    public class EqualizerModel : ObservableObjectModel
    {
        private bool isSwitchToGame;
        private string selectedPreset;
        private List<string> presetBands;

        public bool IsSwitchToGame
        {
            get { return isSwitchToGame; }
            set
            {
                isSwitchToGame = value;
                OnPropertyChanged<bool>(nameof(IsSwitchToGame));
            }
        }

        public string SelectedPreset
        {
            get { return selectedPreset; }
            set
            {
                // Only the stored value is guarded, so the notification below still fires when the
                // same string is assigned again.
                if (value != selectedPreset)
                {
                    selectedPreset = value;
                }
                OnPropertyChanged<string>(nameof(SelectedPreset));
            }
        }

        public List<string> PresetBands
        {
            get { return presetBands; }
            set
            {
                // Adding or removing items in the current list raises no notification; only
                // assigning a new list does.
                presetBands = value;
                OnPropertyChanged<List<string>>(nameof(PresetBands));
            }
        }

        public EqualizerModel()
        {
            IsSwitchToGame = false;
            // Must run before the next line, because FirstOrDefault on a null list throws; with
            // the list empty, SelectedPreset starts as null.
            PresetBands = new List<string>();
            SelectedPreset = PresetBands.FirstOrDefault();
        }
    }
}
