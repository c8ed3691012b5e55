/*
 * Responds to a device's profile-switch event by finding the device and the requested profile,
 * then running a switch command through the configurator manager. The constructor subscribes to
 * the callback's event, so the handler reacts as soon as it is constructed. Profiles added through
 * Register go into the shared global list. That list is searched first by profile id, and a
 * GetProfileCommand fetches the profile only when nothing matches. A missing profile or a failed
 * switch is logged, not returned to the event raiser.
 */
using System;
using System.Collections.Generic;
using Common.Configurator;
using Common.DeviceCallbacks;
using Common.Internal;
using Common.ProfileLib;

namespace Common.ProfileEventHandlerLib
{
    public class ProfileSwitchHandler : IRegisterProfileSwitch
    {
        private readonly ITextLogger _logger;
        private readonly IProfileCallback _profileCallback;
        private readonly IThreadSafeList<Contract.Common.Profile> _profiles;
        private readonly IConfiguratorManager _manager;

        public  ProfileSwitchHandler(ITextLogger logger, IProfileCallback callback, GlobalProfileSwitchList profiles, IConfiguratorManager manager )
        {
            _logger = logger;
            _profileCallback = callback;
            _profiles = profiles;
            _manager = manager;
            callback.ProfileSwitchEvent += ProfileSwitch;
        }

        /// <summary>
        /// Handle selects the device, and guid is the id of the profile to switch to.
        /// </summary>
        private void ProfileSwitch(long handle, Guid guid)
        {
            //First look up the specified device
            var device = _manager.FindDevice( handle );

            //Next find the right profile to switch to
            Contract.Common.Profile profile = null;
            IConfiguratorCommand<Contract.Common.Profile, bool> command;

            //Check our in memory list of profiles
            foreach (var p in _profiles.List)
            {
                // The loop stops at the first matching profile the list enumerates, so any later
                // entries with the same id are ignored.
                if( p.ProfileId.Equals( guid ) )
                {
                    profile = p;
                    _logger.Info( $"ProfileSwitch: Profile found {profile}" );
                    break;
                }
            }

            //Fetch the profile through the configurator
            if( profile == null )
            {
                IConfiguratorCommand<Contract.Common.Profile, Contract.Common.Profile> getProfileCommand = new GetProfileCommand( _logger, device, guid );
                // Result is read only when the command reports success, so a failed fetch leaves
                // profile null and the method returns early.
                if( _manager.ExecuteCommand( getProfileCommand ) )
                {
                    profile = getProfileCommand.Result;
                }
            }

            //Check that we have a profile
            if( profile == null )
            {
                 _logger.Error( "ProfileSwitch: profile is not available." );
                 return;
            }

            // When the profile came from the shared list, this changes that list entry, so the
            // entry keeps this device afterward.
            profile.Device = device;

            //Profile found, try switching to it 
            command = new ProfileSwitchCommand( _logger, profile );
            // The return value is ignored. Success is judged from command.Result and Error, which
            // are checked separately, so one switch can log both.
            _manager.ExecuteCommand( command );
            if( !command.Result )
            {
                _logger.Error( "ProfileSwitchCommand returned false." );
            }

            if( !string.IsNullOrEmpty( command.Error ) )
            {
                _logger.Error( command.Error );
            }
       }

        public bool Register(Contract.Common.Profile item)
        {
            // Duplicate ids are not checked, and the method always returns true.
            _profiles.Add(item);

            return true;
        }
    }
}
