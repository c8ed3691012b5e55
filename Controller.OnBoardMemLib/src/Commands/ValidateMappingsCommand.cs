#region Using Directives
using Common.Configurator;
using Common.Internal;
using Common.OnBoardMemLib;

using Contract.Common;
using Contract.OnBoardMemLib;

using System.Linq;
#endregion

namespace Controller.OnBoardMemLib.Commands
{
  public class ValidateMappingsCommand : IConfiguratorCommand<OnBoardMem, bool>
  {
    // controller base properties
    private readonly ITextLogger _logger;
    private readonly Profile _profile;

    public ValidateMappingsCommand(ITextLogger logger, Profile profile)
    {
      // controller base properties
      _logger = logger;
      _profile = profile;
    }

    #region IConfiguratorCommand Implementation

    // optional error string that will be set
    public string Error { get; set; }

    // the result of the command
    public bool Result { get; private set; }

    // return true if the command can execute
    public bool CanExecute(BaseConfigurator configurator)
    {
      // _profile is dereferenced without a check, so the profile must be non-null.
      if (configurator != null && _profile.Device != null)
      {
        // resolver is only loaded if configurator has the feature
        if (configurator.HasFeature(OnBoardMem._id))
        {
          // resolver is only loaded if configurator has device
          return configurator.Devices.Any(device => device.Equals(_profile.Device));
        }
      }
      else
      {
        // Reached when either the configurator or the profile's device is null, so the message
        // names the configurator even when only the device is missing.
        Error = "Configurator is null";
      }
      // Also reached when the feature is absent, with Error left unset.
      return false;
    }

    // perform the action that the resolver is responsible for
    public void Execute(IFeatureResolver<OnBoardMem> resolver)
    {
      if (resolver != null)
      {
        var onBoardMemLibResolver = resolver as IOnBoardMemResolver;
        // A resolver of another type is treated like a failed validation and gets the same error
        // message.
        if (onBoardMemLibResolver != null && onBoardMemLibResolver.ValidateMappings(_profile))
        {
          // Result is only ever set to true here, so it keeps its prior value on any failure.
          Result = true;
          return;
        }
        Error = string.Format("ValidateMappings failed for {0}.", _profile);
      }
      else
      {
        Error = "Resolver is null";
      }
    }
    #endregion IConfiguratorCommand Implementation
  }
}
