namespace Common.SensorCalibrationLib
{
    /// <summary>
    /// Values of SensorCalibration.State. Starting calibration on a surface sets Active (1, the
    /// value the client and the Avago resolver write); deleting the active surface drops back to
    /// Temporarily_Inactive (0, the contract's default).
    /// </summary>
    public enum State : uint
    {
        Temporarily_Inactive = 0,
        Active = 1
    }
}
