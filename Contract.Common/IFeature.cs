namespace Contract.Common
{
    /// <summary>
    /// A feature contract: which feature it is, and for which device.
    /// </summary>
    public interface IFeature
    {
        Feature Feature { get; }

        Device Device { get; set; }
    }
}
