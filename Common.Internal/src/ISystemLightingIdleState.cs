/*
 * Carries an integer Id and receives on/off changes of an idle state as a bool.
 */
namespace Common.Internal
{
    public interface ISystemLightingIdleState
    {
        int Id { get; set; }
        void SetIdleState(bool state);
    }
}
