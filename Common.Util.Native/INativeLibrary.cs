namespace Common.Util.Native
{
    /// <summary>
    /// The native library a Feature.Basic resolver talks to the device through.
    /// </summary>
    public interface INativeLibrary
    {
    }
}
