namespace Ixtelin.Welbevia.Model
{
    /// <summary>
    /// Backing fields of the properties declared in the class's other file.
    /// </summary>
    public partial class TurboModeModel
    {
        private int turboSpeed;
        private bool isEnabled;
        private int defaultTurboSpeed;
    }
}
