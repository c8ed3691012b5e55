/*
 * Defines the contract for onboard memory operation results: seventeen events, each typed by a
 * delegate from EventDelegates, paired with seventeen methods whose parameters match those
 * delegates one for one. An implementer must supply both halves; the interface ties each method to
 * its event only by name and signature.
 */
using System;
using Contract.MacroLib;
using Contract.MappingsLib;

namespace Common.DeviceCallbacks
{
    public interface IOnboardMemCallback
    {
        event EventSetProfile OnEventSetProfile;
        event EventRenameProfile OnEventRenameProfile;
        event EventDuplicateProfile OnEventDuplicateProfile;
        event EventAddProfile OnEventAddProfile;
        event EventDeleteProfile OnEventDeleteProfile;
        event EventSetDpi OnEventSetDpi;
        event EventSetDpiStages OnEventSetDpiStages;
        event EventSetLedBrightness OnEventSetLedBrightness;
        event EventSetMappings OnEventSetMappings;
        event EventAddMacro OnEventAddMacro;
        event EventRemoveMacro OnEventRemoveMacro;
        /// <summary>
        /// Reset carries no GUID, only the device handle and the outcome.
        /// </summary>
        event EventReset OnEventReset;
        /// <summary>
        /// The import and macro update events report phases rather than a success flag, so a failed
        /// macro update arrives as its own event.
        /// </summary>
        event EventImportProfileStarted OnEventImportProfileStarted;
        event EventImportProfileCompleted OnEventImportProfileCompleted;
        event EventUpdateMacroStarted OnEventUpdateMacroStarted;
        event EventUpdateMacroCompleted OnEventUpdateMacroCompleted;
        event EventUpdateMacroFailed OnEventUpdateMacroFailed;
        void SetProfile(long handle, Guid guid, bool success);
        void RenameProfile(long handle, Guid guid, bool success);
        void DuplicateProfile(long handle, Guid guid, bool success);
        void AddProfile(long handle, int index, Guid guid, bool success);
        void DeleteProfile(long handle, int index, Guid guid, bool success);
        void SetDpi(long handle, int index, Guid guid, bool success);
        void SetDpiStages(long handle, int index, Guid guid, bool success);
        void SetLedBrightness(long handle, int index, Guid guid, bool success);
        /// <summary>
        /// SetMappings also hands over the Mappings object for the given index together with the
        /// outcome.
        /// </summary>
        void SetMappings(long handle, int index, Guid guid, Mappings mappings, bool success);
        void AddMacro(long handle, Guid guid, bool success);
        void RemoveMacro(long handle, Guid guid, bool success);
        void Reset(long handle, bool success);
        void ImportProfileStarted(long handle, Guid guid);
        void ImportProfileCompleted(long handle, Guid guid);
        void UpdateMacroStarted(long handle, Guid guid);
        void UpdateMacroCompleted(long handle, Guid guid);
        void UpdateMacroFailed(long handle, Guid guid);
    }
}
