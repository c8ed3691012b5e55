/*
 * Pairs a Guid with a name for a macro and passes each actual change of either to
 * OnPropertyChanged along with the old and new value.
 */
using Ixtelin.Welbevia.Common;
using System;
namespace Ixtelin.Welbevia.Model
{
    public class MacroEntity:ObservableObjectModel
    {
        private Guid id;
        private string name;
        public MacroEntity()
        {
            // The id is parsed from a fixed Guid string, so every new entity starts with the same
            // id until MacroId is assigned.
            id = new Guid("00000000-0000-0000-0000-000000000000");
            name = string.Empty;
        }
        public Guid MacroId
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
                    OnPropertyChanged(nameof(MacroId), old, value);
                }
            }
        }
        public string MacroName
        {
            get
            {
                return name;

            }
            set
            {
                // The string != operator compares text, so assigning an equal string held in a
                // different object raises no notification.
                if (name != value)
                {
                    var old = name;
                    name = value;
                    OnPropertyChanged(nameof(MacroName), old, value);
                }
            } 
           
        }
    }
}
