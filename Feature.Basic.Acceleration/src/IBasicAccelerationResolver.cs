/*
 * Supplies the read and write operations that the acceleration commands call.
 */
namespace Feature.Basic.Acceleration
{
    public interface IBasicAccelerationResolver
    {
        IBasicAcceleration GetBasicAcceleration();
        bool SetBasicAcceleration(IBasicAcceleration acceleration);
    }
}
