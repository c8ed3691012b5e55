namespace Common.OnBoardMemLib
{
    using Contract.Common;
    using Contract.LedBrightnessLib;

    /// <summary>
    /// Interface to be used with DeviceManager.
    /// </summary>
    public interface IDeviceOnBoardMemResolver2 : IDeviceOnBoardMemResolver, IOnBoardMemResolver2
    {
        /// <summary>
        /// Sets LedBrightness on the device.
        /// </summary>
        /// <param name="device">Device.</param>
        /// <param name="index">Index.</param>
        /// <param name="brightness">LedBrightness.</param>
        /// <param name="id">Id.</param>
        /// <returns></returns>
        bool SetLedBrightness(Device device, int index, LedBrightness brightness, int id);
    }
}
