/*
 * Switches the active power plan by name and returns success as a bool.
 */
namespace Common.Internal
{
    public interface IPowerPlanCallback
    {
        bool SetActivePlan(string planName);
    }
}
