/*
 * Gives the launch-group thread-safe list its own type and a fixed Name, so the container can
 * inject it.
 */
using Common.Internal;

using Contract.MappingsLib;

namespace Common.ApplicationLauncherLib
{
  public class GlobalLaunchProgramList : ThreadSafeList<LaunchGroup>
  {
    public GlobalLaunchProgramList(ITextLogger logger)
            : base(logger)
    {
    }

    protected override string Name
    { get { return "GlobalLaunchProgramList"; } }
  }
}
