using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;

using System.Net;
using Common.Configurator;
using Common.Internal;
using Common.MappingsLib;

// Internal
using Controller.ProfileLib.Commands;

// Inherit
using Controller.BaseController;

// Interface
using IProfileFeature = Common.ProfileLib.IProfileResolver;

// Instance
using Contract.Common;

using SimpleInjector;
using SimpleInjector.Packaging;

namespace Controller.ProfileLib
{
	using Profile = Contract.Common.Profile;

	/// <summary>
	/// Profile package.
	/// </summary>
	public class ProfileControllerPackage : IPackage
	{
		/// <summary>
		/// Registers the services.
		/// </summary>
		/// <param name='container'>
		/// Container.
		/// </param>
		public void RegisterServices(Container container)
		{
			// Only the factory is registered here; the controller receives it through
			// ICommandFactory<ProfileCommandFactory>, so the concrete type must stay registered
			// under that interface.
			container.Register<ICommandFactory<ProfileCommandFactory>, ProfileCommandFactory>();
		}
	}

	/// <summary>
	/// Profile command factory.
	/// </summary>
	public class ProfileCommandFactory : ICommandFactory<ProfileCommandFactory>
	{
		private readonly ITextLogger _logger;

		/// <summary>
		/// Initializes a new instance of the Controller.ProfileLib.ProfileCommandFactory class.
		/// </summary>
		/// <param name="logger">Logger.</param>
		public ProfileCommandFactory(ITextLogger logger)
		{
			_logger = logger;
		}

		/// <summary>
		/// Gets all command.
		/// </summary>
		/// <returns>The all command.</returns>
		/// <typeparam name="TFeature">The 1st type parameter.</typeparam>
		/// <typeparam name="TResult">The 2nd type parameter.</typeparam>
		public IConfiguratorCommand<TFeature, TResult> GetAllCommand<TFeature, TResult>()
			where TFeature : IFeature
		{
			// Returns null unless TFeature is Profile and TResult is List<Profile>, because the
			// cast to the requested interface fails quietly for any other pair.
			return new GetAllActiveProfileCommand(_logger) as IConfiguratorCommand<TFeature, TResult>;
		}

		/// <summary>
		/// Gets the command.
		/// </summary>
		/// <returns>The get command.</returns>
		/// <param name="parameter">Parameter.</param>
		/// <typeparam name="TFeature">The 1st type parameter.</typeparam>
		/// <typeparam name="TResult">The 2nd type parameter.</typeparam>
		/// <typeparam name="TParam">The 3rd type parameter.</typeparam>
		public IConfiguratorCommand<TFeature, TResult> GetCommand<TFeature, TResult, TParam>(TParam parameter)
			where TFeature : IFeature
		{
			// The `as` casts mean a parameter of the wrong type becomes a null device, and a
			// TFeature/TResult pair that does not match the concrete command makes this method
			// return null rather than throw; callers must check for null.
			return new GetActiveProfileCommand(_logger, parameter as Device) as IConfiguratorCommand<TFeature, TResult>;
		}

		/// <summary>
		/// Posts the command.
		/// </summary>
		/// <returns>The post command.</returns>
		/// <param name="parameter">Parameter.</param>
		/// <typeparam name="TFeature">The 1st type parameter.</typeparam>
		/// <typeparam name="TResult">The 2nd type parameter.</typeparam>
		/// <typeparam name="TParam">The 3rd type parameter.</typeparam>
		public IConfiguratorCommand<TFeature, TResult> PostCommand<TFeature, TResult, TParam>(TParam parameter)
			where TFeature : IFeature
		{
			// A parameter that is not a Device is passed on as null; the command is still built,
			// so the add fails later rather than here.
			return new AddNewProfileCommand(_logger, parameter as Device) as IConfiguratorCommand<TFeature, TResult>;
		}

		/// <summary>
		/// Puts the command.
		/// </summary>
		/// <returns>The put command.</returns>
		/// <param name="parameter">Parameter.</param>
		/// <typeparam name="TFeature">The 1st type parameter.</typeparam>
		/// <typeparam name="TResult">The 2nd type parameter.</typeparam>
		/// <typeparam name="TParam">The 3rd type parameter.</typeparam>
		public IConfiguratorCommand<TFeature, TResult> PutCommand<TFeature, TResult, TParam>(TParam parameter)
			where TFeature : IFeature
		{
			// Put, delete, rename and duplicate take a Profile, not a Device; passing a Device
			// here yields a command holding a null profile.
			return new PutActiveProfileCommand(_logger, parameter as Profile) as IConfiguratorCommand<TFeature, TResult>;
		}

		/// <summary>
		/// Gets the count command.
		/// </summary>
		/// <returns>The count command.</returns>
		/// <param name="parameter">Parameter.</param>
		/// <typeparam name="TFeature">The 1st type parameter.</typeparam>
		/// <typeparam name="TResult">The 2nd type parameter.</typeparam>
		/// <typeparam name="TParam">The 3rd type parameter.</typeparam>
		public IConfiguratorCommand<TFeature, TResult> GetCountCommand<TFeature, TResult, TParam>(TParam parameter)
			where TFeature : IFeature
		{
			return new GetCountProfileCommand(_logger, parameter as Device) as IConfiguratorCommand<TFeature, TResult>;
		}

		/// <summary>
		/// Gets the profiles command.
		/// </summary>
		/// <returns>The profiles command.</returns>
		/// <param name="parameter">Parameter.</param>
		/// <typeparam name="TFeature">The 1st type parameter.</typeparam>
		/// <typeparam name="TResult">The 2nd type parameter.</typeparam>
		/// <typeparam name="TParam">The 3rd type parameter.</typeparam>
		public IConfiguratorCommand<TFeature, TResult> GetProfilesCommand<TFeature, TResult, TParam>(TParam parameter)
			where TFeature : IFeature
		{
			return new GetProfilesCommand(_logger, parameter as Device) as IConfiguratorCommand<TFeature, TResult>;
		}
			
		/// <summary>
		/// Deletes the command.
		/// </summary>
		/// <returns>The delete command.</returns>
		/// <param name="parameter">Parameter.</param>
		/// <typeparam name="TFeature">The 1st type parameter.</typeparam>
		/// <typeparam name="TResult">The 2nd type parameter.</typeparam>
		/// <typeparam name="TParam">The 3rd type parameter.</typeparam>
		public IConfiguratorCommand<TFeature, TResult> DeleteCommand<TFeature, TResult, TParam>(TParam parameter)
			where TFeature : IFeature
		{
			return new DeleteProfileCommand(_logger, parameter as Profile) as IConfiguratorCommand<TFeature, TResult>;
		}

		/// <summary>
		/// Gets the rename profile command.
		/// </summary>
		/// <returns>The rename profile command.</returns>
		/// <param name="parameter">Parameter.</param>
		/// <typeparam name="TFeature">The 1st type parameter.</typeparam>
		/// <typeparam name="TResult">The 2nd type parameter.</typeparam>
		/// <typeparam name="TParam">The 3rd type parameter.</typeparam>
		public IConfiguratorCommand<TFeature, TResult> GetRenameProfileCommand<TFeature, TResult, TParam>(TParam parameter)
			where TFeature : IFeature
		{
			return new RenameProfileCommand(_logger, parameter as Profile) as IConfiguratorCommand<TFeature, TResult>;
		}

		/// <summary>
		/// Gets the duplicate profile command.
		/// </summary>
		/// <returns>The duplicate profile command.</returns>
		/// <param name="parameter">Parameter.</param>
		/// <typeparam name="TFeature">The 1st type parameter.</typeparam>
		/// <typeparam name="TResult">The 2nd type parameter.</typeparam>
		/// <typeparam name="TParam">The 3rd type parameter.</typeparam>
		public IConfiguratorCommand<TFeature, TResult> DuplicateProfileCommand<TFeature, TResult, TParam>(TParam parameter)
			where TFeature : IFeature
		{
			return new DuplicateProfileCommand(_logger, parameter as Profile) as IConfiguratorCommand<TFeature, TResult>;
		}
	}

    /// <summary>
    /// Profile controller.
    /// </summary>
    public class ProfileController : BaseAdvancedFeatureController<ProfileCommandFactory>
    {
		private readonly IMappingsChecker _checker;

        /// <summary>
        /// Initializes a new instance of the Controller.ProfileLib.ProfileController class.
		/// This class is created by dependency injection at startup.
        /// </summary>
		/// <param name="logger">Logger.</param>
		/// <param name="checker">Checker.</param>
		/// <param name="manager">Manager.</param>
		/// <param name="factory">Factory.</param>
        public ProfileController(ITextLogger logger,
										IMappingsChecker checker, 
										IConfiguratorManager manager,
                                            ICommandFactory<ProfileCommandFactory> factory)
			: base(logger, manager, factory)
        {
			_checker = checker;
        }

		/// <summary>
		/// Gets all active profile streams.
		/// e.g. http://localhost:12000/api/profile/getall
		/// </summary>
		/// <returns>Profile list.</returns>
		[ActionName("getall")]
		public IHttpActionResult GetAll()
		{
            return DoGetAll<Profile, List<Profile>>();
		}

        /// <summary>
        /// Gets an active profile stream.
		/// e.g. http://localhost:12000/api/profile/getbydevicehandle?handle=397
        /// </summary>
        /// <returns>Profile.</returns>
        [ActionName("getbydevicehandle")]
        public IHttpActionResult Get(long handle)
		{
			var device = _manager.FindDevice(handle);
            return DoGetByDevice<Profile, Profile>(device);
		}

		/// <summary>
		/// Gets the profile count.
		/// e.g. http://localhost:12000/api/profile/getcountbydevicehandle?handle=397
		/// </summary>
		/// <returns>Profile count.</returns>
		[ActionName("getcountbydevicehandle")]
		public IHttpActionResult GetCount(long handle)
		{
			var device = _manager.FindDevice(handle);
			IConfiguratorCommand<Profile, int> command = null;

			_logger.Info("Received getcountbydevicehandle command from client.");

			try
			{
				if (device != null)
				{
					// The count, list, rename and duplicate calls live only on the concrete
					// factory, not on the interface, so the injected factory must be this type or
					// every such request returns a 500 with the message below.
					var commandFactory = _factory as ProfileCommandFactory;
					if (commandFactory != null)
					{
						command = commandFactory.GetCountCommand<Profile, int, Device>(device);
						if (command != null)
						{
							_manager.ExecuteCommand(command);
						}
						else
						{
							// Thrown as NullReferenceException on purpose, so the first catch
							// sends its message to the client; any other exception type would
							// produce a bare 500 with no body.
							throw new NullReferenceException("Failed to create IConfiguratorCommand interface.");
						}
					}
					else
					{
						throw new NullReferenceException("profileCommandFactory instance is null.");
					}
				}
				else
				{
					throw new NullReferenceException("Device instance is null.");
				}
			}
			catch (NullReferenceException ex)
			{
				_logger.Error(ex.Message);
				// Only the guard failures above reach this branch with a readable message; an
				// exception from the command itself falls through to the generic handler.
				return Content(HttpStatusCode.InternalServerError, ex.Message);
			}
			catch (Exception ex)
			{
				_logger.Error(ex.Message);
				return InternalServerError();
			}

			// Reached only after ExecuteCommand returned, so command is never null here. An empty
			// Error is treated as success even if no configurator ran the command, in which case
			// Result is the command's default (0 for the count).
			if (string.IsNullOrEmpty(command.Error))
			{
				_logger.Info("Successfully executed getcountbydevicehandle command.");
				// A device with no profiles gives 200 with 0, not an error.
				return Ok(command.Result);
			}
			_logger.Error(command.Error);
			return Content(HttpStatusCode.InternalServerError, command.Error);
		}

        /// <summary>
		/// Gets the profile list.
		/// e.g. http://localhost:12000/api/profile/getprofilesbydevicehandle?handle=397
        /// </summary>
        /// <returns>Profile list</returns>
		[ActionName("getprofilesbydevicehandle")]
		public IHttpActionResult GetProfiles(long handle)
		{
			var device = _manager.FindDevice(handle);
			IConfiguratorCommand<Profile, List<Profile>> command = null;

			_logger.Info("Received getprofilesbydevicehandle command from client.");

			try
			{
				if (device != null)
				{
					var commandFactory = _factory as ProfileCommandFactory;
					if (commandFactory != null)
					{
						command = commandFactory.GetProfilesCommand<Profile, List<Profile>, Device>(device);
						if (command != null)
						{
							_manager.ExecuteCommand(command);
						}
						else
						{
							throw new NullReferenceException("Failed to create IConfiguratorCommand interface.");
						}
					}
					else
					{
						throw new NullReferenceException("profileCommandFactory instance is null.");
					}
				}
				else
				{
					throw new NullReferenceException("Device instance is null.");
				}
			}
			catch (NullReferenceException ex)
			{
				_logger.Error(ex.Message);
				return Content(HttpStatusCode.InternalServerError, ex.Message);
			}
			catch (Exception ex)
			{
				_logger.Error(ex.Message);
				return InternalServerError();
			}

			// The list may be partly filled: a failed GetAt sets Error but the loop continues, so
			// any error here discards the profiles that were read.
			if (string.IsNullOrEmpty(command.Error))
			{
				_logger.Info("Successfully executed getprofilesbydevicehandle command.");
				return Ok(command.Result);
			}
			_logger.Error(command.Error);
			return Content(HttpStatusCode.InternalServerError, command.Error);
		}

		/// <summary>
		/// Puts the profile.
		/// e.g. http://localhost:12000/api/profile/putbyfeature
		/// </summary>
		/// <returns>True if succeeds.</returns>
		/// <param name="item">Item.</param>
		[ActionName("putbyfeature")]
		public IHttpActionResult Put([FromBody]Profile item)
        {
            return DoPutByFeature<Profile, bool>(item);
        }

		/// <summary>
		/// Adds a new profile.
		/// e.g. http://localhost:12000/api/profile/addbydevice
		/// </summary>
		/// <returns>New profile if succeeds.</returns>
		/// <param name="item">Item.</param>
		[ActionName("addbydevice")]
		public IHttpActionResult Post([FromBody]Device item)
		{
			return AddByDevice<Profile, Profile>(item);
		}

		/// <summary>
		/// Deletes the profile.
		/// e.g. http://localhost:12000/api/profile/deletebyfeature
		/// </summary>
		/// <returns>True if succeeds.</returns>
		/// <param name="item">Item.</param>
		[ActionName("deletebyfeature")]
		public IHttpActionResult PostDeleteProfile([FromBody]Profile item)
		{
			// The delete result is built first, and the mapping checker is told about the device
			// whether or not the delete succeeded.
			var response = DeleteByFeature<Profile, bool>(item);
			// Both the body and its device may be null; the checker is then not notified, and the
			// delete response is still returned.
			if (item?.Device != null)
			{
				_checker?.MappingSettingsUpdated(item.Device.Handle);
			}
			return response;
		}

		/// <summary>
		/// Renames the profile.
		/// e.g. http://localhost:12000/api/profile/renamebyfeature
		/// </summary>
		/// <returns>True if succeeds.</returns>
		/// <param name="item">Item.</param>
		[ActionName("renamebyfeature")]
		public IHttpActionResult PostRenameProfile([FromBody]Profile item)
		{
			IConfiguratorCommand<Profile, bool> command = null;

			_logger.Info("Received renamebyfeature command from client.");

			try
			{
				if (item != null)
				{
					var commandFactory = _factory as ProfileCommandFactory;
					if (commandFactory != null)
					{
						command = commandFactory.GetRenameProfileCommand<Profile, bool, Profile>(item);
						if (command != null)
						{
							_manager.ExecuteCommand(command);
						}
						else
						{
							throw new NullReferenceException("Failed to create IConfiguratorCommand interface.");
						}
					}
					else
					{
						throw new NullReferenceException("profileCommandFactory instance is null.");
					}
				}
				else
				{
					// This guard checks the profile body, not a device, although the message names
					// the device; clients see this text in the 500 response.
					throw new NullReferenceException("Device instance is null.");
				}
			}
			catch (NullReferenceException ex)
			{
				_logger.Error(ex.Message);
				return Content(HttpStatusCode.InternalServerError, ex.Message);
			}
			catch (Exception ex)
			{
				_logger.Error(ex.Message);
				return InternalServerError();
			}

			if (string.IsNullOrEmpty(command.Error))
			{
				_logger.Info("Successfully executed renamebyfeature command.");
				return Ok(command.Result);
			}
			_logger.Error(command.Error);
			return Content(HttpStatusCode.InternalServerError, command.Error);
		}

		/// <summary>
		/// Duplicates the profile.
		/// e.g. http://localhost:12000/api/profile/duplicatefeature
		/// </summary>
		/// <returns>New profile is succeeds.</returns>
		/// <param name="item">Item.</param>
		[ActionName("duplicatefeature")]
		public IHttpActionResult PostDuplicateProfile([FromBody]Profile item)
		{
			IConfiguratorCommand<Profile, Profile> command = null;

			_logger.Info("Received duplicatefeature command from client.");

			try
			{
				if (item != null)
				{
					var commandFactory = _factory as ProfileCommandFactory;
					if (commandFactory != null)
					{
						command = commandFactory.DuplicateProfileCommand<Profile, Profile, Profile>(item);
						if (command != null)
						{
							_manager.ExecuteCommand(command);
						}
						else
						{
							throw new NullReferenceException("Failed to create IConfiguratorCommand interface.");
						}
					}
					else
					{
						throw new NullReferenceException("profileCommandFactory instance is null.");
					}
				}
				else
				{
					// As in rename, a null profile body ends here with this message returned to
					// the client.
					throw new NullReferenceException("Device instance is null.");
				}
			}
			catch (NullReferenceException ex)
			{
				_logger.Error(ex.Message);
				return Content(HttpStatusCode.InternalServerError, ex.Message);
			}
			catch (Exception ex)
			{
				_logger.Error(ex.Message);
				return InternalServerError();
			}

			if (string.IsNullOrEmpty(command.Error))
			{
				_logger.Info("Successfully executed duplicatefeature command.");
				return Ok(command.Result);
			}
			_logger.Error(command.Error);
			return Content(HttpStatusCode.InternalServerError, command.Error);
		}
    }
}

namespace Controller.ProfileLib.Commands
{
	using Profile = Contract.Common.Profile;

	/// <summary>
	/// Duplicate profile command.
	/// </summary>
	public class DuplicateProfileCommand : IConfiguratorCommand<Profile, Profile>
	{
		private readonly ITextLogger _logger;
		private Profile _profile;

		/// <summary>
		/// Initializes a new instance of the Controller.ProfileLib.Commands.DuplicateProfileCommand class.
		/// </summary>
		/// <param name="logger">Logger.</param>
		/// <param name="profile">Profile.</param>
		public DuplicateProfileCommand(ITextLogger logger, Profile profile)
		{
			_logger = logger;
			_profile = profile;
		}

		/// <summary>
		/// Gets or sets the error.
		/// </summary>
		/// <value>The error.</value>
		public string Error { get; set; }

		/// <summary>
		/// Gets the result.
		/// </summary>
		/// <value>The result.</value>
		public Profile Result { get; private set; }

		/// <summary>
		/// Checks if the feature can be resolved in this configurator.
		/// </summary>
		/// <returns>True if feature can be resolved.</returns>
		/// <param name="configurator">Configurator.</param>
		public bool CanExecute(BaseConfigurator configurator)
		{
			if (configurator != null)
			{
				if (configurator.HasFeature(Profile._id))
				{
                    // Throws if the command was built with a null profile, because the profile's
                    // device is read before any null check; the controller only rejects a null
                    // body, not one whose cast failed.
                    return configurator.Devices.Any(device => device.Equals(_profile.Device));
				}
			}
			else
			{
				// A configurator lacking the profile feature returns false without setting Error;
				// only a null configurator leaves a message.
				Error = "Configurator is null";
			}
			return false;
		}

		/// <summary>
		/// Executes the command to duplicate the profile.
		/// </summary>
		/// <param name="resolver">Resolver.</param>
		public void Execute(IFeatureResolver<Profile> resolver)
		{
			// A null profile is reported as a null resolver, because both checks share one branch.
			if (resolver != null && _profile != null)
			{
				var profileFeature = resolver as IProfileFeature;
				// Duplicate takes the profile by ref and may replace it, so the field is not
				// readonly and Result is whatever the resolver left there.
				if (profileFeature != null && profileFeature.Duplicate(ref _profile))
				{
					Result = _profile;
					return;
				}
				// Also reached when the resolver is not a profile resolver, so this message covers
				// both a failed duplicate and a wrong resolver type.
				Error = string.Format("Duplicate failed for {0}.", _profile);
			}
			else
			{
				Error = "Resolver is null";
			}
		}
	}

	/// <summary>
	/// Rename profile command.
	/// </summary>
	public class RenameProfileCommand : IConfiguratorCommand<Profile, bool>
	{
		private readonly ITextLogger _logger;
		private readonly Profile _profile;

		/// <summary>
		/// Initializes a new instance of the Controller.ProfileLib.Commands.RenameProfileCommand class.
		/// </summary>
		/// <param name="logger">Logger.</param>
		/// <param name="profile">Profile.</param>
		public RenameProfileCommand(ITextLogger logger, Profile profile)
		{
			_logger = logger;
			_profile = profile;
		}

		/// <summary>
		/// Gets or sets the error.
		/// </summary>
		/// <value>The error.</value>
		public string Error { get; set; }

		/// <summary>
		/// Gets the result.
		/// </summary>
		/// <value>The result.</value>
		public bool Result { get; private set; }

		/// <summary>
		/// Checks if the feature can be resolved in this configurator.
		/// </summary>
		/// <returns>True if feature can be resolved.</returns>
		/// <param name="configurator">Configurator.</param>
		public bool CanExecute(BaseConfigurator configurator)
		{
			if (configurator != null)
			{
				if (configurator.HasFeature(Profile._id))
				{
                    return configurator.Devices.Any(device => device.Equals(_profile.Device));
				}
			}
			else
			{
				Error = "Configurator is null";
			}
			return false;
		}

		/// <summary>
		/// Executes the command to rename the profile.
		/// </summary>
		/// <param name="resolver">Resolver.</param>
		public void Execute(IFeatureResolver<Profile> resolver)
		{
			if (resolver != null)
			{
				var profileFeature = resolver as IProfileFeature;
				// A resolver that is not a profile resolver is reported as a rename failure.
				if (profileFeature != null && profileFeature.Rename(_profile))
				{
					Result = true;
					return;
				}
				Error = string.Format("Rename failed for {0}.", _profile);
			}
			else
			{
				Error = "Resolver is null";
			}
		}
	}

	/// <summary>
	/// Get profiles command.
	/// </summary>
	public class GetProfilesCommand : IConfiguratorCommand<Profile, List<Profile>>
	{
		private readonly ITextLogger _logger;
		private readonly Device _device;

		/// <summary>
		/// Initializes a new instance of the Controller.ProfileLib.Commands.GetProfilesCommand class.
		/// </summary>
		/// <param name="logger">Logger.</param>
		/// <param name="device">Device.</param>
		public GetProfilesCommand(ITextLogger logger, Device device)
		{
			_logger = logger;
			_device = device;
			// Created empty in the constructor so the list is never null, and profiles are
			// appended during Execute rather than assigned.
			Result = new List<Profile>();
		}

		/// <summary>
		/// Gets or sets the error.
		/// </summary>
		/// <value>The error.</value>
		public string Error { get; set; }

		/// <summary>
		/// Gets the result.
		/// </summary>
		/// <value>The result.</value>
		public List<Profile> Result { get; }

		/// <summary>
		/// Checks if the feature can be resolved in this configurator.
		/// </summary>
		/// <returns>True if feature can be resolved.</returns>
		/// <param name="configurator">Configurator.</param>
		public bool CanExecute(BaseConfigurator configurator)
		{
			if (configurator != null)
			{
				if (configurator.HasFeature(Profile._id))
				{
                    return configurator.Devices.Any(device => device.Equals(_device));
				}
			}
			else
			{
				Error = "Configurator is null";
			}
			return false;
		}

		/// <summary>
		/// Executes the Get command.
		/// </summary>
		/// <param name="resolver">Resolver.</param>
		public void Execute(IFeatureResolver<Profile> resolver)
		{
			if (resolver != null)
			{
				var profileFeature = resolver as IProfileFeature;
				int profileCount = 0;
				// profileCount is left at 0 when Count fails, so the loop runs only after a
				// successful count.
				if (profileFeature != null && profileFeature.Count(_device, ref profileCount))
				{
					for (int index = 0; index < profileCount; index++)
					{
						// This object is only a placeholder; GetAt writes a new value through out,
						// so the device must be set again after the call.
						var profile = new Profile();
						profile.Device = _device;
						if (profileFeature.GetAt(index, ref profile))
						{
							// The device is copied onto every returned profile so each one names
							// the device it was read from; for a count of 3, indexes 0, 1 and 2
							// are read.
							profile.Device = _device;
							Result.Add(profile);
						}
						else
						{
							// Only the last GetAt failure survives, since each one overwrites
							// Error; the loop does not stop on failure.
							Error = string.Format("GetAt failed for {0}.", _device);
						}
					}
					// Return even if a GetAt failed, so the count failure message below is not
					// written over the GetAt one.
					return;
				}
				Error = string.Format("GetCount failed for {0}.", _device);
			}
			else
			{
				Error = "Resolver is null";
			}
		}
	}

	/// <summary>
	/// Get count profiles command.
	/// </summary>
	public class GetCountProfileCommand : IConfiguratorCommand<Profile, int>
	{
		private readonly ITextLogger _logger;
		private readonly Device _device;
		/// <summary>
		/// Written directly by Count through out, so Result reflects whatever the resolver
		/// produced, including on failure.
		/// </summary>
		private int _profileCount;

		/// <summary>
		/// Initializes a new instance of the Controller.ProfileLib.Commands.GetCountProfileCommand class.
		/// </summary>
		/// <param name="logger">Logger.</param>
		/// <param name="device">Device.</param>
		public GetCountProfileCommand(ITextLogger logger, Device device)
		{
			_logger = logger;
			_device = device;
		}

		/// <summary>
		/// Gets or sets the error.
		/// </summary>
		/// <value>The error.</value>
		public string Error { get; set; }

		/// <summary>
		/// Gets the result.
		/// </summary>
		/// <value>The result.</value>
		public int Result => _profileCount;

		/// <summary>
		/// Checks if the feature can be resolved in this configurator.
		/// </summary>
		/// <returns>True if feature can be resolved.</returns>
		/// <param name="configurator">Configurator.</param>
		public bool CanExecute(BaseConfigurator configurator)
		{
			if (configurator != null)
			{
				if (configurator.HasFeature(Profile._id))
				{
                    return configurator.Devices.Any(device => device.Equals(_device));
				}
			}
			else
			{
				Error = "Configurator is null";
			}
			return false;
		}

		/// <summary>
		/// Executes the Get command.
		/// </summary>
		/// <param name="resolver">Resolver.</param>
		public void Execute(IFeatureResolver<Profile> resolver)
		{
			if (resolver != null)
			{
				var profileFeature = resolver as IProfileFeature;
				// When the resolver is not a profile resolver no error is set and the count stays
				// 0, so the request reports success with a count of 0.
				if (profileFeature != null && !profileFeature.Count(_device, ref _profileCount))
				{
					Error = string.Format("GetCount failed for {0}.", _device);
				}
			}
			else
			{
				Error = "Resolver is null";
			}
		}
	}

    /// <summary>
    /// Get all active profile command.
    /// </summary>
	public class GetAllActiveProfileCommand : BaseAdvancedFeatureGetAllCommand<Profile, List<Profile>>
    {
		/// <summary>
		/// Initializes a new instance of the Controller.ProfileLib.Commands.GetAllActiveProfileCommand class.
		/// </summary>
		/// <param name="logger">Logger.</param>
		public GetAllActiveProfileCommand(ITextLogger logger)
			: base(logger) { }
    }

    /// <summary>
    /// Get active profile command.
    /// </summary>
	public class GetActiveProfileCommand : BaseAdvancedFeatureGetByDeviceCommand<Profile, Profile>
    {
		/// <summary>
		/// Initializes a new instance of the Controller.ProfileLib.Commands.GetActiveProfileCommand class.
		/// </summary>
		/// <param name="logger">Logger.</param>
		/// <param name="device">Device.</param>
		public GetActiveProfileCommand(ITextLogger logger, Device device) 
			: base(logger, device) { }
    }

	/// <summary>
	/// Add new profile command.
	/// </summary>
    public class AddNewProfileCommand : BaseAdvancedFeatureAddByDeviceCommand<Profile, Profile>
    {
		/// <summary>
		/// Initializes a new instance of the Controller.ProfileLib.Commands.AddNewProfileCommand class.
		/// </summary>
		/// <param name="logger">Logger.</param>
		/// <param name="device">Device.</param>
		public AddNewProfileCommand(ITextLogger logger, Device device) 
			: base(logger, device) { }
    }

    /// <summary>
    /// Delete profile command.
    /// </summary>
    public class DeleteProfileCommand : BaseAdvancedFeatureDeleteByFeatureCommand<Profile, bool>
    {
		/// <summary>
		/// Initializes a new instance of the Controller.ProfileLib.Commands.DeleteProfileCommand class.
		/// </summary>
		/// <param name="logger">Logger.</param>
		/// <param name="profile">Profile.</param>
		public DeleteProfileCommand(ITextLogger logger, Profile profile) 
			: base(logger, profile) { }
    }

    /// <summary>
    /// Put active profile command.
    /// </summary>
    public class PutActiveProfileCommand : BaseAdvancedFeaturePutByFeatureCommand<Profile, bool>
    {
		/// <summary>
		/// Initializes a new instance of the Controller.ProfileLib.Commands.PutActiveProfileCommand class.
		/// </summary>
		/// <param name="logger">Logger.</param>
		/// <param name="profile">Profile.</param>
		public PutActiveProfileCommand(ITextLogger logger, Profile profile) 
			: base(logger, profile) { }
    }
}
