using System.Windows.Media;

namespace Ixtelin.Welbevia.Model
{
    /// <summary>
    /// State of a colour swatch. ColorControlModel fills the predefined swatches' colour and border
    /// directly; IsMapped hides a swatch (IsVisible) once its colour is in use.
    /// </summary>
    public partial class CustomColor
    {
        private Color customCol;
        public Color preDefineColor;
        public Color preDefineColorBorder;

        private bool isMapped;
        public bool IsMapped
        {
            get { return isMapped; }
            set
            {
                if (isMapped != value)
                {
                    var _oldValue = isMapped;
                    isMapped = value;
                    OnPropertyChanged("IsMapped", _oldValue, value);
                    OnPropertyChanged("IsVisible");
                }
            }
        }
    }
}
