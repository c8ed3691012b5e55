namespace Common.OnBoardMemLib
{
    using System;
    using System.Collections.Generic;
    using Contract.Common;
    using Contract.DPILib;
    using Contract.DPIStagesLib;
    using Contract.MacroLib;
    using Contract.MappingsLib;
    using Contract.OnBoardMemLib;
    using Internal;

    /// <summary>
    /// Basic structure for all OnBoardMem resolvers used to interact with onboard memory on a device.
    /// </summary>
    public interface IOnBoardMemResolver : IFeatureResolver<Contract.OnBoardMemLib.OnBoardMem>
    {
        /// <summary>
        /// Adds Profile to the device.
        /// </summary>
        /// <param name="device">Device.</param>
        /// <param name="profile">OnBoardMemSlot.</param>
        /// <returns></returns>
        int AddProfile(Device device, OnBoardMemSlot profile);

        /// <summary>
        /// Deletes Profile from the device.
        /// </summary>
        /// <param name="device">Device.</param>
        /// <param name="index">Index.</param>
        /// <returns></returns>
        bool DeleteProfile(Device device, int index);

        /// <summary>
        /// Gets Profile from the device.
        /// </summary>
        /// <param name="device">Device.</param>
        /// <param name="profile">OnBoardMemSlot.</param>
        /// <returns></returns>
        bool GetProfile(Device device, ref OnBoardMemSlot profile);

        /// <summary>
        /// Gets Profile Dpi at the given index from the device.
        /// </summary>
        /// <param name="device">Device.</param>
        /// <param name="index">Index.</param>
        /// <param name="dpi">Dpi.</param>
        /// <returns></returns>
        bool GetProfileDPI(Device device, int index, ref DPI dpi);

        /// <summary>
        /// Sets Profile Dpi at the given index on the device.
        /// </summary>
        /// <param name="device">Device.</param>
        /// <param name="index">Index.</param>
        /// <param name="dpi">Dpi.</param>
        /// <returns></returns>
        bool SetProfileDPI(Device device, int index, DPI dpi);

        /// <summary>
        /// Gets Profile DpiStages at the given index from the device.
        /// </summary>
        /// <param name="device">Device.</param>
        /// <param name="index">Index.</param>
        /// <param name="dpiStages">DpiStages.</param>
        /// <returns></returns>
        bool GetProfileDPIStages(Device device, int index, ref DPIStages dpiStages);

        /// <summary>
        /// Sets Profile DpiStages at the given index on the device.
        /// </summary>
        /// <param name="device">Device.</param>
        /// <param name="index">Index.</param>
        /// <param name="dpiStages">DpiStages.</param>
        /// <returns></returns>
        bool SetProfileDPIStages(Device device, int index, DPIStages dpiStages);

        /// <summary>
        /// Gets Profile Mappings at the given index from the device.
        /// </summary>
        /// <param name="device">Device.</param>
        /// <param name="index">Index.</param>
        /// <param name="mappings">Mappings.</param>
        /// <returns></returns>
        bool GetProfileMappings(Device device, int index, ref Mappings mappings);

        /// <summary>
        /// Sets ProfileMappings at the given index on the device.
        /// </summary>
        /// <param name="device">Device.</param>
        /// <param name="index">Index.</param>
        /// <param name="mappings">Mappings.</param>
        /// <returns></returns>
        bool SetProfileMappings(Device device, int index, Mappings mappings);

        /// <summary>
        /// Validates mappings on the device.
        /// </summary>
        /// <param name="profile">Profile.</param>
        /// <returns></returns>
        bool ValidateMappings(Profile profile);

        /// <summary>
        /// Gets MacroSize from the device.
        /// </summary>
        /// <param name="device">Device.</param>
        /// <param name="macro">Macro.</param>
        /// <param name="rRequiredSize">RequiredSize.</param>
        /// <returns></returns>
        bool GetMacroSize(Device device, Macro macro, ref double rRequiredSize);

        /// <summary>
        /// Adds MacroData to the device.
        /// </summary>
        /// <param name="device">Device.</param>
        /// <param name="macro">Macro.</param>
        /// <returns></returns>
        bool AddMacroData(Device device, Macro macro);

        /// <summary>
        /// Removes MacroData from the device.
        /// </summary>
        /// <param name="device">Device.</param>
        /// <param name="macro">Macro.</param>
        /// <returns></returns>
        bool RemoveMacroData(Device device, Macro macro);

        /// <summary>
        /// Updates MacroData on the device.
        /// </summary>
        /// <param name="device">Device.</param>
        /// <param name="macro">Macro.</param>
        /// <returns></returns>
        bool UpdateMacroData(Device device, Macro macro);

        /// <summary>
        /// Gets MacroData from the device.
        /// </summary>
        /// <param name="device">Device.</param>
        /// <param name="macro">Macro.</param>
        /// <returns></returns>
        bool GetMacroData(Device device, ref Macro macro);

        /// <summary>
        /// Checks if the macro exists on the device.
        /// </summary>
        /// <param name="device">Device.</param>
        /// <param name="macroGuid">MacroGuid.</param>
        /// <param name="hasMacro">HasMacro.</param>
        /// <returns></returns>
        bool HasMacro(Device device, Guid macroGuid, ref bool hasMacro);

        /// <summary>
        /// Gets MacroProfileList from the device.
        /// </summary>
        /// <param name="device">Device.</param>
        /// <param name="onBoardMacros">List of OnBoardMacros.</param>
        /// <returns></returns>
        bool GetOnBoardMacroProfileList(Device device, ref List<OnBoardMacro> onBoardMacros);

        /// <summary>
        /// Removes any unused Macros from the device.
        /// </summary>
        /// <param name="device">Device.</param>
        /// <returns></returns>
        bool DeleteUnusedMacros(Device device);

        /// <summary>
        /// Resets OnBoardMem on the device.
        /// </summary>
        /// <param name="device">Device.</param>
        /// <returns></returns>
        bool Reset(Device device);
    }
}
