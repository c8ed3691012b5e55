namespace Welbevia.Macros.Common.UserControls
{
    /// <summary>
    /// Represents KeyBinds UserControl.
    /// </summary>
    public partial class KeyBinds
    {
        /// <summary>
        /// The list box is declared in XAML; this class adds no behaviour of its own.
        /// </summary>
        public KeyBinds()
        {
            InitializeComponent();
        }
    }
}
