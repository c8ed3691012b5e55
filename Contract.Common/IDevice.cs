namespace Contract.Common
{
    /// <summary>
    /// The identity of a device, as the older Feature.Basic API sees it; Device implements it.
    /// </summary>
    public interface IDevice
    {
        long Handle { get; set; }
        string Name { get; set; }
        uint Type { get; set; }
        uint Vendor_ID { get; set; }
        uint Product_ID { get; set; }
        uint Edition_ID { get; set; }
        string SKU_ID { get; set; }
        string Serial_Number { get; set; }
        uint Layout { get; set; }
    }
}
