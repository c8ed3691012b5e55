/*
 * Relays the results of onboard memory operations on a device to subscribers, one event per
 * operation, with every argument passed through unchanged. Most methods report an outcome with a
 * success flag. Profile import instead has started and completed notices, and macro update adds a
 * failed one; these carry only a handle and a GUID. No state is kept, so each call stands alone.
 */
using Common.DeviceCallbacks;
using Contract.MappingsLib;

namespace Hub.DeviceEvents
{
    public class OnboardMemCallback : IOnboardMemCallback
    {
        public event EventSetProfile OnEventSetProfile;
        public event EventRenameProfile OnEventRenameProfile;
        public event EventDuplicateProfile OnEventDuplicateProfile;
        public event EventAddProfile OnEventAddProfile;
        public event EventDeleteProfile OnEventDeleteProfile;
        public event EventSetDpi OnEventSetDpi;
        public event EventSetDpiStages OnEventSetDpiStages;
        public event EventSetLedBrightness OnEventSetLedBrightness;
        public event EventSetMappings OnEventSetMappings;
        public event EventAddMacro OnEventAddMacro;
        public event EventRemoveMacro OnEventRemoveMacro;
        public event EventReset OnEventReset;
        public event EventImportProfileStarted OnEventImportProfileStarted;
        public event EventImportProfileCompleted OnEventImportProfileCompleted;
        public event EventUpdateMacroStarted OnEventUpdateMacroStarted;
        public event EventUpdateMacroCompleted OnEventUpdateMacroCompleted;
        public event EventUpdateMacroFailed OnEventUpdateMacroFailed;

        /// <summary>
        /// Whole-profile operations identify the profile by GUID only. The add, delete and
        /// per-setting methods below also carry an integer index.
        /// </summary>
        public void SetProfile(long handle, System.Guid guid, bool success)
        {
            OnEventSetProfile?.Invoke(handle, guid, success);
        }

        public void RenameProfile(long handle, System.Guid guid, bool success)
        {
            OnEventRenameProfile?.Invoke(handle, guid, success);
        }

        public void DuplicateProfile(long handle, System.Guid guid, bool success)
        {
            OnEventDuplicateProfile?.Invoke(handle, guid, success);
        }

        /// <summary>
        /// Index and GUID are forwarded as given, in parameter order, and are not checked against
        /// each other.
        /// </summary>
        public void AddProfile(long handle, int index, System.Guid guid, bool success)
        {
            OnEventAddProfile?.Invoke(handle, index, guid, success);
        }

        public void DeleteProfile(long handle, int index, System.Guid guid, bool success)
        {
            OnEventDeleteProfile?.Invoke(handle, index, guid, success);
        }

        public void SetDpi(long handle, int index, System.Guid guid, bool success)
        {
            OnEventSetDpi?.Invoke(handle, index, guid, success);
        }

        public void SetDpiStages(long handle, int index, System.Guid guid, bool success)
        {
            OnEventSetDpiStages?.Invoke(handle, index, guid, success);
        }

        public void SetLedBrightness(long handle, int index, System.Guid guid, bool success)
        {
            OnEventSetLedBrightness?.Invoke(handle, index, guid, success);
        }

        /// <summary>
        /// The only method that carries a payload besides identifiers. The Mappings object reaches
        /// subscribers even when success is false.
        /// </summary>
        public void SetMappings(long handle, int index, System.Guid guid, Mappings mappings, bool success)
        {
            OnEventSetMappings?.Invoke(handle, index, guid, mappings, success);
        }

        public void AddMacro(long handle, System.Guid guid, bool success)
        {
            OnEventAddMacro?.Invoke(handle, guid, success);
        }

        public void RemoveMacro(long handle, System.Guid guid, bool success)
        {
            OnEventRemoveMacro?.Invoke(handle, guid, success);
        }

        /// <summary>
        /// Reset identifies its target by handle alone, with no GUID or index.
        /// </summary>
        public void Reset(long handle, bool success)
        {
            OnEventReset?.Invoke(handle, success);
        }

        /// <summary>
        /// Import progress has started and completed notices but no failed one, unlike the macro
        /// update group below.
        /// </summary>
        public void ImportProfileStarted(long handle, System.Guid guid)
        {
            OnEventImportProfileStarted?.Invoke(handle, guid);
        }

        public void ImportProfileCompleted(long handle, System.Guid guid)
        {
            OnEventImportProfileCompleted?.Invoke(handle, guid);
        }

        /// <summary>
        /// Macro updates report a start and then a completion or a failure, each through its own
        /// event. Nothing here enforces that order.
        /// </summary>
        public void UpdateMacroStarted(long handle, System.Guid guid)
        {
            OnEventUpdateMacroStarted?.Invoke(handle, guid);
        }

        public void UpdateMacroCompleted(long handle, System.Guid guid)
        {
            OnEventUpdateMacroCompleted?.Invoke(handle, guid);
        }
        public void UpdateMacroFailed(long handle, System.Guid guid)
        {
            OnEventUpdateMacroFailed?.Invoke(handle, guid);
        }
    }
}
