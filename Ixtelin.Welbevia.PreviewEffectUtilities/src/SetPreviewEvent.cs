namespace Ixtelin.Welbevia.PreviewEffectUtilities
{
    /// <summary>
    /// Set Preview Event
    /// </summary>
    /// <returns>void</returns>
    public delegate void SetPreviewEvent();
}
