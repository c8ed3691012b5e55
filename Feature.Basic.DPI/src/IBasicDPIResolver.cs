/*
 * Reads and writes DPI settings; SetBasicDPI reports success as a boolean.
 */
namespace Feature.Basic.DPI
{
    public interface IBasicDPIResolver
    {
        IBasicDPI GetBasicDPI();
        bool SetBasicDPI(IBasicDPI dpi);
    }
}
