namespace Ixtelin.Welbevia.Model
{
    /// <summary>
    /// Backing fields of the properties declared in the class's other file.
    /// </summary>
    public partial class LightingModel
    {
        private bool isLightingAnimated;
        private bool isSwitchOffLightingWhenDisplayOff;
        private bool isSwitchOffLightWhenIdle;
        private bool isSwitchOffLightingWhenDisplayOffEnabled;
        private int switchOffMin;
    }
}
