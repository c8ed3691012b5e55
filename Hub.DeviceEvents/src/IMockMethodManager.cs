/*
 * Declares test hooks that inject simulated device events, roughly one per callback kind.
 * Subscribers can then be exercised by calling these methods instead of waiting for device
 * callbacks. MockMethodManager implements it by calling the matching singleton callback objects.
 */
using Contract.Common;
using Contract.MacroLib;
using Contract.SensorCalibrationLib;

namespace Hub.DeviceEvents
{
    public interface IMockMethodManager
    {
        void TestSensorCalibrationCallback(long handle, CalibrationStatus status);
        void TestOTFMacro(int action, Device device);
        void TestMacroEvent(MacroEvent macroEvent);
        void TestDPIChangeCallback(long handle, uint x, uint y);
        void TestDPIStageSwitchCallback(long handle, int index, uint x, uint y);
        void TestProfileSwitch(long handle, System.Guid guid);
        void TestLightPacSwitch(System.Guid guid);
        void TestGameMode(long handle, bool bOn);
        void TestLedBrightness(long handle, uint value);
        void TestPowerSwitch(long handle, bool state);
        void TestPowerSource(long handle, bool state);
    }
}
