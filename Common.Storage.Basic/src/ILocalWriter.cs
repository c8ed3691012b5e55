/*
 * Declares generic saving and loading of values by file name, reporting success.
 */
namespace Common.Storage.Basic
{
    public interface ILocalWriter
    {
        bool Write<T>(string filename, T contents);
        bool Read<T>(string filename, ref T item);
    }
}
