/*
 * Declares the Basic feature contract and a resolver that reads and writes it alongside a native
 * library.
 */
using Contract.Common;
using Common.Util.Native;

namespace Feature.Basic
{
    public interface IBasic : IBasicFeature
    {        
        uint IsInitialized { get; set; }
    }

    public interface IBasicResolver
    {
        IBasic GetBasic();
        bool SetBasic(IBasic basic);
        INativeLibrary Library { get; set; }
    }
}
