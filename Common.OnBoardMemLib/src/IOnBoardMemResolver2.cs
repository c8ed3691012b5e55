namespace Common.OnBoardMemLib
{
    using Contract.Common;
    using Contract.LedBrightnessLib;

    /// <summary>
    /// OnBoardMem resolver (v2).
    /// </summary>
    public interface IOnBoardMemResolver2 : IOnBoardMemResolver
    {
        /// <summary>
        /// Gets ProfileLedBrightness from onboard memory on a device.
        /// </summary>
        /// <param name="device">Device.</param>
        /// <param name="index">The slot number.</param>
        /// <param name="brightness">BrightnessLevel.</param>
        /// <returns></returns>
        bool GetProfileLedBrightness(Device device, int index, ref LedBrightness brightness);

        /// <summary>
        /// Sets ProfileLedBrightness in onboard memory on a device.
        /// </summary>
        /// <param name="device">Device.</param>
        /// <param name="index">The slot number.</param>
        /// <param name="brightness">BrightnessLevel.</param>
        /// <returns></returns>
        bool SetProfileLedBrightness(Device device, int index, LedBrightness brightness);
    
    }
}
