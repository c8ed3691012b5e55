namespace Ixtelin.Welbevia.Model
{
    /// <summary>
    /// Backing fields of the properties declared in the class's other file.
    /// </summary>
    public partial class BrightnessModel
    {
        private bool isAnimation;
        private bool isGameLogoOn;
        private bool? isBrightnessEnabled;
        private bool? isBrightnessLogoAnimation;
        private int brightnessValue;
    }
}
