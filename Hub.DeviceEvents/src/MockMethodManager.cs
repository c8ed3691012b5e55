/*
 * Simulates device callbacks by calling the singleton callback objects the package registers, so
 * handlers attached to those objects receive each test event. Most Test methods map to one
 * callback method and pass their arguments through. Two shape their input: sensor calibration
 * attaches sample data, and the OTF macro test picks a method from an action code.
 */
using Common.DeviceCallbacks;
using Contract.Common;
using Contract.MacroLib;
using Contract.SensorCalibrationLib;
using System;

namespace Hub.DeviceEvents
{
    public class MockMethodManager : IMockMethodManager
    {
        private readonly ISensorCalibrationCallback _sensorCallback;
        private readonly IMacroCallback _macroCallback;
        private readonly IDPICallback _dpiCallback;
        private readonly IProfileCallback _profileCallback;
        private readonly ILightPacCallback _lightPacCallback;
        private readonly IGameModeCallback _gameModeCallback;
        private readonly IBrightnessCallback _brightnessCallback;
        private readonly IPowerSwitchCallback _powerSwitchCallback;
        private readonly IPowerSourceCallback _powerSourceCallback;

        /// <summary>
        /// All nine callbacks arrive by constructor injection. Because they are singletons, the
        /// events raised here fire on the same instances that subscribers hold.
        /// </summary>
        public MockMethodManager(ISensorCalibrationCallback sensorCallback,
                                 IMacroCallback macroCallback,
                                 IDPICallback dpiCallback,
                                 IProfileCallback profileCallback,
                                 ILightPacCallback lightPacCallback,
                                 IGameModeCallback gameModeCallback,
                                 IBrightnessCallback brightnessCallback,
                                 IPowerSwitchCallback powerSwitchCallback,
                                 IPowerSourceCallback powerSourceCallback)
        {
            _sensorCallback = sensorCallback;
            _macroCallback = macroCallback;
            _dpiCallback = dpiCallback;
            _profileCallback = profileCallback;
            _lightPacCallback = lightPacCallback;
            _gameModeCallback = gameModeCallback;
            _brightnessCallback = brightnessCallback;
            _powerSwitchCallback = powerSwitchCallback;
            _powerSourceCallback = powerSourceCallback;
        }

        public void TestSensorCalibrationCallback(long handle, CalibrationStatus status)
        {
            // Data stays null for every status except Started, which carries the boxed integer 22;
            // subscribers receive it typed as object.
            object data = null;
            if (status == CalibrationStatus.Started)
            {
                data = 22;
            }
            // The null-conditional calls here and below make each test do nothing when its
            // callback was not supplied.
            _sensorCallback?.CalibrationStatusChange(handle, status, data);
        }

        public void TestOTFMacro(int action, Device device)
        {
            // Action 0 calls StartOTF, 1 calls StopOTF and 2 calls CancelOTF. Any other value,
            // such as 3 or -1, does nothing. MapOTF and RecordOTFCompleted have no test path here.
            if (action == 0)
            {
                _macroCallback?.StartOTF(device);
            }
            else if (action == 1)
            {
                _macroCallback?.StopOTF(device);
            }
            else if (action == 2)
            {
                _macroCallback?.CancelOTF(device);
            }
        }

        public void TestMacroEvent(MacroEvent macroEvent)
        {
            _macroCallback?.ExecuteMacroEvent(macroEvent);
        }

        public void TestDPIChangeCallback(long handle, uint x, uint y)
        {
            _dpiCallback?.DPIChange(handle, x, y);
        }

        public void TestDPIStageSwitchCallback(long handle, int index, uint x, uint y)
        {
            // The index is passed raw, and DPICallback.DPIStageSwitch shifts it down by one before
            // raising its events, so a test index of 2 reaches subscribers as 1.
            _dpiCallback?.DPIStageSwitch(handle, index, x, y);
        }

        public void TestProfileSwitch(long handle, Guid guid)
        {
            _profileCallback?.ProfileSwitch(handle, guid);
        }

        public void TestGameMode(long handle, bool bOn)
        {
            _gameModeCallback?.GameModeStateChange(handle, bOn);
        }

        public void TestLedBrightness(long handle, uint value)
        {
            // Goes through BrightnessChangeSR only, so BrightnessChangeEvent subscribers, which
            // receive a signed delta, get nothing from this test.
            _brightnessCallback?.BrightnessChangeSR(handle, value);
        }

        public void TestLightPacSwitch(Guid guid)
        {
            _lightPacCallback?.LightPacSwitch(guid);
        }

        public void TestPowerSwitch(long handle, bool state)
        {
            // Both power tests raise the plain and the SR events, because PowerSwitchCallback and
            // PowerSourceCallback fire both from a single call.
            _powerSwitchCallback?.PowerSwitchStateChanged(handle, state);
        }

        public void TestPowerSource(long handle, bool state)
        {
            _powerSourceCallback?.PowerSourceStateChanged(handle, state);
        }
    }
}
