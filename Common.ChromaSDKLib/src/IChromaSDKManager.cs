/*
 * Declares operations on shared ChromaSDK state: reading it, listing supported devices per
 * application id, toggling global or per-application state, replacing the application list, and
 * setting values.
 */
using System.Collections.Generic;
using Contract.ChromaSDKLib;

namespace Common.ChromaSDKLib
{
    public interface IChromaSDKManager
    {
        event ChromaSDKAppChanged OnChromaSDKAppChangedEvent;

        ChromaSDK GetChromaSDK();

        List<string> GetSupportedChromaDevices(string applicationID);

        bool SetGlobalState(bool state);

        bool SetAppState(string applicationID, bool state);

        bool SetApplicationList(List<string> appList);

        bool SetPollingrate(uint pid, uint pollingrate);

        bool SetZentevikHuePath(string path);
    }
}
