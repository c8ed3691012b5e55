/*
 * Pairs a Macro with a selection flag for binding; each setter stores the new value and calls
 * OnPropertyChanged with the property name, old value and new value, but only when the value
 * actually differs.
 */
using Ixtelin.Welbevia.Common;
using Contract.MacroLib;

namespace Ixtelin.Welbevia.Model
{
    public partial class CustomMacro : ObservableObjectModel
    {
        public CustomMacro()
        {
            macro = new Macro();
            // A new wrapper starts selected, while a new CustomProfile starts unselected.
            isSelected = true;
        }
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                if (isSelected != value)
                {
                    bool old = isSelected;
                    isSelected = value;
                    OnPropertyChanged("IsSelected", old, value);
                }
            }
        }
        public Macro Macro
        {
            get { return macro; }
            set
            {
                if (macro != value)
                {
                    Macro old = macro;
                    macro = value;
                    OnPropertyChanged("Macro", old, value);
                }
            }
        }
    }
}
