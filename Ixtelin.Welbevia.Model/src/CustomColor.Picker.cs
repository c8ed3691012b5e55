namespace Ixtelin.Welbevia.Model
{
    /// <summary>
    /// How a swatch acts in the colour picker's preset list (107 ColorSelecctorForProperties): the
    /// transparent swatch, and the built-in presets that cannot be deleted.
    /// </summary>
    public partial class CustomColor
    {
        private bool m_isTransBtn;
        private bool m_isPredefined;

        public bool isTransBtn
        {
            get { return m_isTransBtn; }
            set
            {
                if (m_isTransBtn != value)
                {
                    var _oldValue = this.m_isTransBtn;
                    m_isTransBtn = value;
                    OnPropertyChanged("isTransBtn", _oldValue, value);
                }
            }
        }

        public bool isPredefined
        {
            get { return m_isPredefined; }
            set
            {
                if (m_isPredefined != value)
                {
                    var _oldValue = this.m_isPredefined;
                    m_isPredefined = value;
                    OnPropertyChanged("isPredefined", _oldValue, value);
                }
            }
        }
    }
}
