namespace Common.AccelerationLib
{
    /// <summary>
    /// Receives the acceleration value a device reports, for the clients to show (265 sends it as
    /// OnAccelerationEvent).
    /// </summary>
    public interface IAccelerationEventImpl
    {
        void SetAccelerationValue(uint value);
    }
}
