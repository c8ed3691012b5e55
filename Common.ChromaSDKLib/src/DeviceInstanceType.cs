namespace Common.ChromaSDKLib
{
    /// <summary>
    /// Device type as a device instance reports it (IDeviceInstance.Type, Device.Type); the Chroma
    /// application lists store these values as ints in SupportedDeviceTypes. Mouse is 1 and
    /// keyboard 2, the values the clients test Device.Type against.
    /// </summary>
    public enum DeviceInstanceType : uint
    {
        Mouse = 1,
        Keyboard = 2
    }
}
