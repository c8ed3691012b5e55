namespace Ixtelin.Welbevia.Common
{
    /// <summary>How the main window shows a device's profile: the basic or the advanced view.</summary>
    public enum ProfileMode
    {
        BasicMode = 0,
        AdvanceMode = 1,
    }
}
