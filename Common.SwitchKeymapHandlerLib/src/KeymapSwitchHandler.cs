using System;
using Contract.Common;
using Common.Internal;
using Common.Configurator;
using Contract.KeymappingsLib;
using Common.DeviceCallbacks;
using Contract.MappingsLib;

namespace Common.SwitchKeymapHandlerLib
{
  /// <summary>
  /// Handler for keymap switch. Dispatches a KeymapSwitchCommand.
  ///
  /// This handler will be triggered by the macro engine to do a keymap switch,
  /// if requested by the macro. For external requests,
  /// a suitable DeviceCallback must be defined, which will call the keymap switch.
  /// This could be even a configurator command.
  ///
  /// This handler is reponsible for converting the switch request into a keymap switch command,
  /// which could be dispatched by the configurator (by the configurator manager).
  /// </summary>
  public class KeymapSwitchHandler : IRegisterKeymapGroup
  {
    private readonly ITextLogger _logger;
    private readonly IKeymapSwitchCallback _keymapCallback;
    private readonly IThreadSafeList<KeymapGroup> _keymaps;
    private readonly IConfiguratorManager _manager;

    public KeymapSwitchHandler(
      ITextLogger logger, 
      IKeymapSwitchCallback callback,
      GlobalKeymapSwitchList keymaps,
      IConfiguratorManager manager
    )
    {
      _logger = logger;
      _keymapCallback = callback;
      _keymaps = keymaps;
      _manager = manager;
      // The handler subscribes when it is constructed. Because it is registered as a singleton,
      // this happens once.
      callback.KeymapSwitchEvent +=
        new OnKeymapSwitch(this.KeymapSwitch);
    } 

    private void KeymapSwitch(long handle, Guid guid)
    {
      Device device = _manager.FindDevice(handle);
      // An unknown handle ends the request with a logged error, and no command is created.
      if (device == null)
      {
        _logger.Error("KeymapSwitch: Device not found!");
        return;
      }

      // Only the target keymap id and the device are set; the command carries nothing else.
      Keymappings keymappings = new Keymappings()
      {
        ActiveKeymapId = guid,
        Device = device
      };

      IConfiguratorCommand<Keymappings, bool> cmd =
        new KeymapSwitchCommand(_logger, keymappings);
      // The manager decides whether the command runs. Error is read afterwards to report any
      // failure.
      _manager.ExecuteCommand(cmd);
      if (!string.IsNullOrEmpty(cmd.Error))
      {
        _logger.Error(cmd.Error);
      }
    }

    /// <summary>
    ///  Will be called by the macro config plugin package to pass the list of
    ///  keymap groups.
    /// </summary>
    public bool Register(KeymapGroup item)
    {
      // No duplicate check is made here, and the method always reports success.
      _keymaps.Add(item);
      return true;
    }
  }
}
