/*
 * Relays onboard-memory results to any subscriber through static events. Code that finishes an
 * operation calls one of the raise methods, and each one invokes the matching event with the
 * device, the slot index or macro Guid, the request id and an EventResult. Because the events are
 * static, handlers stay registered for the whole process until they unsubscribe, and they run
 * synchronously on the thread that raises.
 */
namespace Common.OnBoardMemLib
{
    using System;
    using Contract.Common;

    public static class OnboardMemCallback
    {
        /// <summary>
        /// ProfileChange carries only the device; profile, DPI, brightness and mapping events carry
        /// a slot index, macro events a Guid, and Reset neither.
        /// </summary>
        public delegate void EventProfileChange(Device device);
        public delegate void EventAddProfile(Device device, int index, int id, EventResult results);
        public delegate void EventDeleteProfile(Device device, int index, int id, EventResult results);
        public delegate void EventSetDpi(Device device, int index, int id, EventResult results);
        public delegate void EventSetDpiStages(Device device, int index, int id, EventResult results);
        public delegate void EventSetLedBrightness(Device device, int index, int id, EventResult results);
        public delegate void EventSetMappings(Device device, int index, int id, EventResult results);
        public delegate void EventAddMacro(Device device, Guid guid, int id, EventResult results);
        public delegate void EventRemoveMacro(Device device, Guid guid, int id, EventResult results);
        public delegate void EventReset(Device device, int id, EventResult results);

        public static event EventProfileChange OnEventProfileChange;
        public static event EventAddProfile OnEventAddProfile;
        public static event EventDeleteProfile OnEventDeleteProfile;
        public static event EventSetDpi OnEventSetDpi;
        public static event EventSetDpiStages OnEventSetDpiStages;
        public static event EventSetLedBrightness OnEventSetLedBrightness;
        public static event EventSetMappings OnEventSetMappings;
        public static event EventAddMacro OnEventAddMacro;
        public static event EventRemoveMacro OnEventRemoveMacro;
        public static event EventReset OnEventReset;

        public static void ProfileChange(Device device)
        {
            // Copying the event to a local first means a handler removed on another thread between
            // the null check and the call cannot make the invoke hit null; with no subscribers
            // nothing happens.
            var callback = OnEventProfileChange;
            callback?.Invoke(device);
        }

        public static void AddProfile(Device device, int index, int id, EventResult results)
        {
            // Same local-copy pattern as ProfileChange; an exception thrown by a handler
            // propagates to the caller, and handlers later in the list are not run.
            var callback = OnEventAddProfile;
            callback?.Invoke(device, index, id, results);
        }

        public static void DeleteProfile(Device device, int index, int id, EventResult results)
        {
            var callback = OnEventDeleteProfile;
            callback?.Invoke(device, index, id, results);
        }

        public static void SetDpi(Device device, int index, int id, EventResult results)
        {
            var callback = OnEventSetDpi;
            callback?.Invoke(device, index, id, results);
        }

        public static void SetDpiStages(Device device, int index, int id, EventResult results)
        {
            var callback = OnEventSetDpiStages;
            callback?.Invoke(device, index, id, results);
        }

        public static void SetLedBrightness(Device device, int index, int id, EventResult results)
        {
            var callback = OnEventSetLedBrightness;
            callback?.Invoke(device, index, id, results);
        }

        public static void SetMappings(Device device, int index, int id, EventResult results)
        {
            var callback = OnEventSetMappings;
            callback?.Invoke(device, index, id, results);
        }

        /// <summary>
        /// Macro results identify the macro by Guid instead of a slot index.
        /// </summary>
        public static void AddMacro(Device device, Guid guid, int id, EventResult results)
        {
            var callback = OnEventAddMacro;
            callback?.Invoke(device, guid, id, results);
        }

        public static void RemoveMacro(Device device, Guid guid, int id, EventResult results)
        {
            var callback = OnEventRemoveMacro;
            callback?.Invoke(device, guid, id, results);
        }

        /// <summary>
        /// Reset reports only the device, request id and result, as no slot is involved.
        /// </summary>
        public static void Reset(Device device, int id, EventResult results)
        {
            var callback = OnEventReset;
            callback?.Invoke(device, id, results);
        }
    }
}
