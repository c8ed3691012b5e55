/*
 * Declares two update notification events and a lighting-enabled check, with or without a product
 * id.
 */
using Contract.ChromaSDKLib;

namespace Common.ChromaSDKLib
{
    public interface IChromaLightingManager
    {
        event ChromaSDKUpdate OnPreChromaSDKUpdateEvent;
        event ChromaSDKUpdate OnChromaSDKUpdateEvent;

        bool IsSynapseLightingEnabled(uint pid, bool bSkipLogin);

        bool IsSynapseLightingEnabled(bool bSkipLogin);
    }
}
