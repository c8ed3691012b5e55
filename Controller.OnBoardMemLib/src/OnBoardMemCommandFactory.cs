using System;
using Common.Configurator;
using Common.Internal;
using Contract.Common;
using Contract.DPILib;
using Contract.DPIStagesLib;
using Contract.LedBrightnessLib;
using Contract.MappingsLib;
using Contract.MacroLib;
using Contract.OnBoardMemLib;

namespace Controller.OnBoardMemLib
{
    /// <summary>
    /// This factory is used to generate the commands required for performing an on board memory operation.
    /// </summary>
    public class OnBoardMemCommandFactory : ICommandFactory<OnBoardMemCommandFactory>
    {
        /// <summary>
        /// This logger is shared by every command the factory creates, so all operations log
        /// through the same object.
        /// </summary>
        private readonly ITextLogger _logger;

       /// <summary>
       ///Constructor 
       /// </summary>
       /// <param name="logger">The basic logging object</param>
        public OnBoardMemCommandFactory(ITextLogger logger)
        {
            // The logger is stored without a null check and passed unchanged into each command.
            _logger = logger;
        }

        /// <summary>
        /// Retrieves the supported command interface, which allows the caller to execute the actual command object, for Get All Command with given type.
        /// </summary>
        /// <returns>IConfiguratorCommand object that wraps the platform and platform based implementation of the on board memory feature.</returns>
        /// <exception cref="System.NotSupportedException"></exception>
        public IConfiguratorCommand<TFeature, TResult> GetAllCommand<TFeature, TResult>()
                           where TFeature : IFeature
        {
            // Reading every on board memory at once has no command here, so any caller of the
            // generic get-all path gets NotSupportedException.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Retrieves the supported command interface, which allows the caller to execute the actual command object, for Get Command with given type.
        /// </summary>
        /// <param name="parameter">The device whose active on board memory is read</param>
        /// <returns>IConfiguratorCommand object that wraps the platform and platform based implementation of the on board memory feature.</returns>
        public IConfiguratorCommand<TFeature, TResult> GetCommand<TFeature, TResult, TParam>(TParam parameter)
                           where TFeature : IFeature
        {
            // If parameter is not a Device, the inner cast yields null and the command is built
            // with a null device rather than failing here. If the command does not implement
            // IConfiguratorCommand for the requested TFeature and TResult, the outer cast returns
            // null to the caller, so callers must ask for the exact type pairing the command
            // implements.
            return new Commands.GetActiveOnBoardMemCommand(_logger, parameter as Device) as IConfiguratorCommand<TFeature, TResult>;
        }

        /// <summary>
        /// Retrieves the supported command interface, which allows the caller to execute the actual command object, for post operation
        /// </summary>
        /// <param name="parameter">The command parameter</param>
        /// <returns>IConfiguratorCommand object that wraps the platform and platform based implementation of the on board memory feature.</returns>
        /// <exception cref="System.NotSupportedException"></exception>
        public IConfiguratorCommand<TFeature, TResult> PostCommand<TFeature, TResult, TParam>(TParam parameter) 
                           where TFeature : IFeature
        {   
            // Creation goes through the named methods such as AddProfileCommand and
            // AddMacroDataCommand, so the generic post path always throws.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Retrieves the supported command interface, which allows the caller to execute the actual command object, for put Command with given type.
        /// </summary>
        /// <param name="parameter">The on board memory to set as active</param>
        /// <returns>IConfiguratorCommand object that wraps the platform and platform based implementation of the on board memory feature.</returns>
        public IConfiguratorCommand<TFeature, TResult> PutCommand<TFeature, TResult, TParam>(TParam parameter)
                           where TFeature : IFeature
        {
            // The same two casts apply here. A parameter that is not an OnBoardMem becomes a null
            // slot argument, and a TFeature/TResult pairing the command does not implement makes
            // this method return null instead of throwing.
            return new Commands.PutActiveOnBoardMemCommand(_logger, parameter as OnBoardMem) as IConfiguratorCommand<TFeature, TResult>;
        }

        /// <summary>
        /// Retrieves the supported command interface, which allows the caller to execute the actual command object, for Delete Command with given type.
        /// </summary>
        /// <param name="parameter">The command parameter</param>
        /// <returns>IConfiguratorCommand object that wraps the platform and platform based implementation of the on board memory feature.</returns>
        /// <exception cref="System.NotSupportedException"></exception>
        public IConfiguratorCommand<TFeature, TResult> DeleteCommand<TFeature, TResult, TParam>(TParam parameter)
                           where TFeature : IFeature
        {
            // Removal goes through DeleteProfileCommand and RemoveMacroDataCommand instead, so the
            // generic delete path always throws.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Add a new profile to the on board memory.
        /// </summary>
        public IConfiguratorCommand<TFeature, TResult> AddProfileCommand<TFeature, TResult>(Device device, OnBoardMemSlot slot)
            where TFeature : IFeature
        {
            // Every method below returns null, not an exception, when the requested TFeature and
            // TResult do not match the interface the created command implements, so a null result
            // means a type mismatch at the call site.
            return new Commands.AddProfileCommand(_logger, device, slot) as IConfiguratorCommand<TFeature, TResult>;
        }

        /// <summary>
        /// Remove a profile from the on board memory.
        /// </summary>
        public IConfiguratorCommand<TFeature, TResult> DeleteProfileCommand<TFeature, TResult>(Device device, int index)
            where TFeature : IFeature
        {
            // The index picks the profile to remove and is passed through without a range check,
            // so any bounds handling is left to the command.
            return new Commands.DeleteProfileCommand(_logger, device, index) as IConfiguratorCommand<TFeature, TResult>;
        }

        /// <summary>
        /// Get Profile on the on board memory. 
        /// </summary>
        public IConfiguratorCommand<TFeature, TResult> GetProfileCommand<TFeature, TResult>(Device device, int index)
            where TFeature : IFeature
        {
            // The index is passed through unchecked, as in the other profile-indexed methods
            // below.
            return new Commands.GetProfileCommand(_logger, device, index) as IConfiguratorCommand<TFeature, TResult>;
        }

        /// <summary>
        /// Get a DPI object from a profile in the on board memory.
        /// </summary>
        public IConfiguratorCommand<TFeature, TResult> GetProfileDPICommand<TFeature, TResult>(Device device, int index)
            where TFeature : IFeature
        {
            // Index and device reach the command exactly as given, so the same index addresses the
            // same profile in the get and set pairs.
            return new Commands.GetProfileDPICommand(_logger, device, index) as IConfiguratorCommand<TFeature, TResult>;
        }

        /// <summary>
        /// Edit a DPI object to a profile in the on board memory.
        /// </summary>
        public IConfiguratorCommand<TFeature, TResult> SetProfileDPICommand<TFeature, TResult>(Device device, int index, DPI dpi)
            where TFeature : IFeature
        {
            // The DPI object is handed over as is, and a null DPI is not rejected here.
            return new Commands.SetProfileDPICommand(_logger, device, index, dpi) as IConfiguratorCommand<TFeature, TResult>;
        }

        /// <summary>
        /// Get a DPI stages object from a profile in the on board memory.
        /// </summary>
        public IConfiguratorCommand<TFeature, TResult> GetProfileDPIStagesCommand<TFeature, TResult>(Device device, int index)
            where TFeature : IFeature
        {
            return new Commands.GetProfileDPIStagesCommand(_logger, device, index) as IConfiguratorCommand<TFeature, TResult>;
        }

        /// <summary>
        /// Edit a DPI stages object to a profile in the on board memory.
        /// </summary>
        public IConfiguratorCommand<TFeature, TResult> SetProfileDPIStagesCommand<TFeature, TResult>(Device device, int index, DPIStages dpiStages)
            where TFeature : IFeature
        {
            return new Commands.SetProfileDPIStagesCommand(_logger, device, index, dpiStages) as IConfiguratorCommand<TFeature, TResult>;
        }

        /// <summary>
        /// Get a LedBrightness object from a profile in the on board memory.
        /// </summary>
        public IConfiguratorCommand<TFeature, TResult> GetProfileLedBrightnessCommand<TFeature, TResult>(Device device, int index)
            where TFeature : IFeature
        {
            return new Commands.GetProfileLedBrightnessCommand(_logger, device, index) as IConfiguratorCommand<TFeature, TResult>;
        }

        /// <summary>
        /// Edit a LedBrightness object from a profile in the on board memory.
        /// </summary>
        public IConfiguratorCommand<TFeature, TResult> SetProfileLedBrightnessCommand<TFeature, TResult>(Device device, int index, LedBrightness ledBrightness)
            where TFeature : IFeature
        {
            return new Commands.SetProfileLedBrightnessCommand(_logger, device, index, ledBrightness) as IConfiguratorCommand<TFeature, TResult>;
        }

        /// <summary>
        /// Get a Mappings object from a profile in the on board memory.
        /// </summary>
        public IConfiguratorCommand<TFeature, TResult> GetProfileMappingsCommand<TFeature, TResult>(Device device, int index, Mappings mappings)
            where TFeature : IFeature
        {
            // The mappings argument goes to the read command along with device and index, so
            // callers of this getter must supply a Mappings instance even though the operation is
            // a read.
            return new Commands.GetProfileMappingsCommand(_logger, device, index, mappings) as IConfiguratorCommand<TFeature, TResult>;
        }

        /// <summary>
        /// Edit a Mappings object in a profile in the on board memory.
        /// </summary>
        public IConfiguratorCommand<TFeature, TResult> SetProfileMappingsCommand<TFeature, TResult>(Device device, int index, Mappings mappings)
            where TFeature : IFeature
        {
            // The mappings given here are what the command writes to the profile at index.
            return new Commands.SetProfileMappingsCommand(_logger, device, index, mappings) as IConfiguratorCommand<TFeature, TResult>;
        }

        /// <summary>
        /// Validate all mappings objects in a profile in the on board memory
        /// </summary>
        public IConfiguratorCommand<TFeature, TResult> ValidateMappingsCommand<TFeature, TResult>(Profile profile)
            where TFeature : IFeature
        {
            // This is the only command built without a device. It works only from the Profile
            // object it is given.
            return new Commands.ValidateMappingsCommand(_logger, profile) as IConfiguratorCommand<TFeature, TResult>;
        }

        /// <summary>
        /// Get the size of a macro in onboard memory.
        /// </summary>
        public IConfiguratorCommand<TFeature, TResult> GetMacroSizeCommand<TFeature, TResult>(Device device, Macro macro)
            where TFeature : IFeature
        {
            // Sizing, adding and removing a macro all take the same device and Macro pair, so the
            // same Macro instance can be sized before it is added.
            return new Commands.GetMacroSizeCommand(_logger, device, macro) as IConfiguratorCommand<TFeature, TResult>;
        }

        /// <summary>
        /// Add a macro to onboard memory.
        /// </summary>
        public IConfiguratorCommand<TFeature, TResult> AddMacroDataCommand<TFeature, TResult>(Device device, Macro macro)
            where TFeature : IFeature
        {
            return new Commands.AddMacroDataCommand(_logger, device, macro) as IConfiguratorCommand<TFeature, TResult>;
        }

        /// <summary>
        /// Remove a macro from onboard memory.
        /// </summary>
        public IConfiguratorCommand<TFeature, TResult> RemoveMacroDataCommand<TFeature, TResult>(Device device, Macro macro)
            where TFeature : IFeature
        {
            return new Commands.RemoveMacroDataCommand(_logger, device, macro) as IConfiguratorCommand<TFeature, TResult>;
        }

        /// <summary>
        /// Gets a list of all profiles that contain a macro.
        /// </summary>
        public IConfiguratorCommand<TFeature, TResult> GetMacroProfileList<TFeature, TResult>(Device device)
            where TFeature : IFeature
        {
            // Only the device is needed, because the command covers every profile that holds a
            // macro.
            return new Commands.GetMacroProfileListCommand(_logger, device) as IConfiguratorCommand<TFeature, TResult>;
        }

        /// <summary>
        /// Determines if any configs have a macro using the given GUID.
        /// </summary>
        public IConfiguratorCommand<TFeature, TResult> HasMacroCommand<TFeature, TResult>(Device device, Guid guid)
            where TFeature : IFeature
        {
            // The macro is identified by its Guid alone, not by a Macro object.
            return new Commands.HasMacroCommand(_logger, device, guid) as IConfiguratorCommand<TFeature, TResult>;
        }

         /// <summary>
        /// Resets the onboard memory to defaults
        /// </summary>
        public IConfiguratorCommand<TFeature, TResult> ResetCommand<TFeature, TResult>(Device device)
            where TFeature : IFeature
        {
            // Nothing in this factory asks for confirmation before this command is created, so a
            // caller that runs it resets the device's onboard memory to defaults.
            return new Commands.ResetCommand(_logger, device) as IConfiguratorCommand<TFeature, TResult>;
        }

    }
}
