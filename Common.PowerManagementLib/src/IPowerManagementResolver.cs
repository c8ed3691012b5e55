using Contract.Common;

namespace Common.PowerManagementLib
{
    /// <summary>
    /// Implemented by a configurator's power-management resolver (the object a command receives as
    /// IFeatureResolver&lt;PowerManagement&gt;) when the device can report whether it is powered on.
    /// 175's GetPowerStateCommand casts the resolver to this interface; a resolver without it makes
    /// the command fail.
    /// </summary>
    public interface IPowerManagementResolver
    {
        /// <summary>
        /// Reads the power state of the device.
        /// </summary>
        /// <param name="device">The device to ask.</param>
        /// <param name="isOn">Set to true when the device is powered on, false when it is off;
        /// left as passed in when the call fails.</param>
        /// <returns>True when the device answered.</returns>
        bool IsOn(Device device, ref bool isOn);
    }
}
