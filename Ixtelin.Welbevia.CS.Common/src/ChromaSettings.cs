/*
 * A process-wide static switch that starts as true and stays so until code sets it to false.
 */
namespace Ixtelin.Welbevia.CS.Common
{
    public static class ChromaSettings
    {
        public static bool IsPreviewEnabled { get; set; } = true;
    }
}
