using System;
using Common.Configurator;
using Common.Internal;
using Common.MappingsLib;
using Contract.KeymappingsLib;

namespace Common.SwitchKeymapHandlerLib
{
  /// <summary>
  ///  An Command, that will switch the key mappings on the device.
  /// </summary>
  public class KeymapSwitchCommand : IConfiguratorCommand<Keymappings, bool>
  {
    private bool _result;
    private readonly ITextLogger _logger;
    private readonly Keymappings _keymappings;

    public KeymapSwitchCommand(ITextLogger logger, Keymappings keymappings)
    {
      _result = false;
      _logger = logger;
      _keymappings = keymappings;
      Error = string.Empty;
    }

    /// <summary>
    /// A single error message, if failed.
    /// Remove manually if another command starts...
    /// </summary>
    public string Error { get; set; }

    /// <summary>
    /// Result after Execute, if command CanExecute.
    /// false if Execute() failed.
    /// </summary>
    public bool Result
    {
      get { return _result; }
    }

    /// <summary>
    /// Tests, if the command can be executed in the current context.
    /// Returns true, if the command depends on a feature, which could
    /// resolved by the configurator.
    /// </summary>
    public bool CanExecute(BaseConfigurator configurator)
    {
      if (configurator != null)
      {
        // The command can run only when keymappings are set, the configurator has the keymappings
        // feature, and its devices include the target device.
        if ((_keymappings != null) && (configurator.HasFeature(Keymappings._id)))
        {
          foreach (var device in configurator.Devices)
          {
            if (device.Equals(_keymappings.Device))
            {
              return true;
            }
          }
        }
      }
      else
      {
        Error = "Configurator is null";
      }
      // Error may still hold a message set before this call, and any non-empty message is logged.
      if (!string.IsNullOrEmpty(Error))
      {
        _logger.Error(Error);
      }
      return false;
    }

    /// <summary>
    ///  Tries to switch the keymapping
    /// </summary>
    public void Execute(IFeatureResolver<Keymappings> resolver)
    {
      // The resolver is used as an IKeymappingsResolver to perform the actual switch.
      if ((resolver != null) && (_keymappings != null))
      {
        var result = (resolver as IKeymappingsResolver).SwitchKeymap(_keymappings);
        if (!result)
        {
          Error = string.Format("Switch keymap failed for {0}.", _keymappings);
        }
        // Result becomes true only when the resolver reports success.
        _result = result;
      }
      else
      {
        // Result keeps its previous value, which starts as false.
        Error = "Resolver or Keymappings is null";
      }
      if (!string.IsNullOrEmpty(Error))
      {
        _logger.Error(Error);
      }
    }
  }
}
