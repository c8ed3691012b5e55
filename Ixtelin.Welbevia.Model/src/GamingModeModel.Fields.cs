namespace Ixtelin.Welbevia.Model
{
    /// <summary>
    /// Backing fields of the properties declared in the class's other file.
    /// </summary>
    public partial class GamingModeModel
    {
        private int gamingModeState;
        private bool isDisableWindowsKey;
        private bool isDisableAltTab;
        private bool isDisableAltF4;
    }
}
