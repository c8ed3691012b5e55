/*
 * Exposes a gradient brush and a custom flag as observable properties; each setter stores a new
 * value only when it differs, then raises a change notification carrying the property name, old
 * value and new value.
 */
using Ixtelin.Welbevia.Common;
using System.Runtime.CompilerServices;
using System.Windows.Media;

namespace Ixtelin.Welbevia.GradientType
{
    public partial class GradientType : ObservableObjectModel
    {
        public LinearGradientBrush Color
        {
            get
            {
                return this.color;
            }
            set
            {
                // This is a reference comparison, so reassigning the same brush instance raises
                // nothing, while a separate brush with identical stops still notifies.
                if (this.color != value)
                {
                    LinearGradientBrush oldValue = this.color;
                    this.color = value;
                    OnPropertyChanged("Color", oldValue, value);
                }
            }
        }

        public bool IsCustom
        {
            get
            {
                return this.isCustom;
            }
            set
            {
                if (this.isCustom != value)
                {
                    bool oldValue = this.isCustom;
                    this.isCustom = value;
                    OnPropertyChanged("IsCustom", oldValue, value);
                }
            }
        }
    }
}
