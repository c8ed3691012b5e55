namespace Common.OnBoardMemLib
{
    using Contract.Common;
    using Contract.DPILib;
    using Contract.DPIStagesLib;
    using Contract.MacroLib;
    using Contract.MappingsLib;
    using Contract.OnBoardMemLib;

    /// <summary>
    /// Interface to be used with DeviceManager.
    /// </summary>
    public interface IDeviceOnBoardMemResolver : IOnBoardMemResolver
    {
        /// <summary>
        /// Adds Profile to the device.
        /// </summary>
        /// <param name="device">Device.</param>
        /// <param name="profile">OnBoardMemSlot.</param>
        /// <param name="id">Id.</param>
        /// <returns>index</returns>
        int AddProfile(Device device, OnBoardMemSlot profile, int id);

        /// <summary>
        /// Deletes Profile from the device.
        /// </summary>
        /// <param name="device">Device.</param>
        /// <param name="index">Index.</param>
        /// <param name="id">Id.</param>
        /// <returns></returns>
        bool DeleteProfile(Device device, int index, int id);

        /// <summary>
        /// Sets Dpi on the device.
        /// </summary>
        /// <param name="device">Device.</param>
        /// <param name="index">Index.</param>
        /// <param name="dpi">Dpi.</param>
        /// <param name="id">Id.</param>
        /// <returns></returns>
        bool SetDpi(Device device, int index, DPI dpi, int id);

        /// <summary>
        /// Sets DpiStages on the device.
        /// </summary>
        /// <param name="device">Device.</param>
        /// <param name="index">Index.</param>
        /// <param name="dpiStages">DpiStages.</param>
        /// <param name="id">Id.</param>
        /// <returns></returns>
        bool SetDpiStages(Device device, int index, DPIStages dpiStages, int id);

        /// <summary>
        /// Sets Mappings on the device.
        /// </summary>
        /// <param name="device">Device.</param>
        /// <param name="index">Index.</param>
        /// <param name="mappings">Mappings.</param>
        /// <param name="id">Id.</param>
        /// <returns></returns>
        bool SetMappings(Device device, int index, Mappings mappings, int id);

        /// <summary>
        /// Adds Macro to the device.
        /// </summary>
        /// <param name="device">Device.</param>
        /// <param name="macro">Macro.</param>
        /// <param name="id">Id.</param>
        /// <returns></returns>
        bool AddMacro(Device device, Macro macro, int id);

        /// <summary>
        /// Removes Macro from the device.
        /// </summary>
        /// <param name="device">Device.</param>
        /// <param name="macro">Macro.</param>
        /// <param name="id">Id.</param>
        /// <returns></returns>
        bool RemoveMacro(Device device, Macro macro, int id);

        /// <summary>
        /// Resets OnBoardMem on the device.
        /// </summary>
        /// <param name="device">Device.</param>
        /// <param name="id">Id.</param>
        /// <returns></returns>
        bool Reset(Device device, int id);

        /// <summary>
        /// Gets or sets the id from operation.
        /// </summary>
        int Id { get; set; }
    }
}
