using Common.Internal;
using Contract.MappingsLib;

namespace Common.SwitchKeymapHandlerLib
{
  /// <summary>
  /// Thread safe list of Keymap Groups
  /// </summary>
  public class GlobalKeymapSwitchList : ThreadSafeList<KeymapGroup>
  {
    public GlobalKeymapSwitchList(ITextLogger logger) : base(logger)
    {
    }

    /// <summary>
    /// Fixed name this list hands to the thread-safe base class.
    /// </summary>
    protected override string Name
    {
      get { return "GlobalKeymapSwitchList"; }
    }
  }
}
