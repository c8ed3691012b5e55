/*
 * Exposes a SignalR hub that reports connection lifecycle to a shared hub manager and offers test
 * methods that trigger simulated device callbacks through a mock method manager. Connect,
 * disconnect and reconnect each pass the connection id to the manager before the base handler
 * runs. The test methods forward their arguments to the mock manager, with one index shift noted
 * below.
 */
using Common.Internal;
using Contract.Common;
using Contract.MacroLib;
using Contract.SensorCalibrationLib;
using Microsoft.AspNet.SignalR;
using Microsoft.AspNet.SignalR.Hubs;
using System;
using System.Threading.Tasks;

namespace Hub.DeviceEvents
{
    /// <summary>
    /// HubName fixes the name clients use to reach this hub, independent of the class name.
    /// </summary>
    [HubName("DeviceEventsHub")]
    public class DeviceEventsHub : Microsoft.AspNet.SignalR.Hub
    {
        private readonly ITextLogger _logger;
        private readonly IHubManager<DeviceEventsHubManager> _manager;
        private readonly IMockMethodManager _mock;

        public DeviceEventsHub(ITextLogger logger, IHubManager<DeviceEventsHubManager> manager, IMockMethodManager mock)
        {
            _logger = logger;
            _manager = manager;
            _mock = mock;
        }

        public override Task OnConnected()
        {
            // The manager sees the new connection id before the base handler completes; with no
            // manager the call is skipped.
            _manager?.OnConnected(Context.ConnectionId);
            return base.OnConnected();
        }

        public override Task OnDisconnected(bool stopCalled)
        {
            // stopCalled is passed on so the manager can tell an explicit client stop from a
            // timeout.
            _manager?.OnDisconnected(stopCalled, Context.ConnectionId);
            return base.OnDisconnected(stopCalled);
        }

        public override Task OnReconnected()
        {
            _manager?.OnReconnected(Context.ConnectionId);
            return base.OnReconnected();
        }

        public void TestSensorCalibrationCallBack(long handle, CalibrationStatus status)
        {
            _mock?.TestSensorCalibrationCallback(handle, status);
        }

        public void TestOTFMacro(int action, Device device)
        {
            _mock?.TestOTFMacro(action, device);
        }

        public void TestMacroEvent(MacroEvent macroEvent)
        {
            _mock.TestMacroEvent(macroEvent);
        }

        public void TestDPIChangeCallback(long handle, uint x, uint y)
        {
            _mock.TestDPIChangeCallback(handle, x, y);
        }

        public void TestDPIStageSwitchCallback(long handle, int index, uint x, uint y)
        {
            // The index is raised by one before forwarding, so an index of 0 from the caller
            // reaches the mock as 1.
            _mock.TestDPIStageSwitchCallback(handle, index + 1, x, y);
        }

        public void TestProfileSwitch(long handle, Guid guid)
        {
            _mock.TestProfileSwitch(handle, guid);
        }

        public void TestLightPacSwitch(Guid guid)
        {
            _mock.TestLightPacSwitch(guid);
        }

        public void TestGameMode(long handle, bool bOn)
        {
            _mock.TestGameMode(handle, bOn);
        }

        public void TestLedBrightness(long handle, uint value)
        {
            _mock.TestLedBrightness(handle, value);
        }

        public void TestPowerSwitch(long handle, bool state)
        {
            _mock.TestPowerSwitch(handle, state);
        }

        public void TestPowerSource(long handle, bool state)
        {
            _mock.TestPowerSource(handle, state);
        }
    }
}
