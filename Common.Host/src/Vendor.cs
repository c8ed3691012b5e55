namespace Common.Host
{
    /// <summary>
    /// USB vendor ids the host reacts to.
    /// </summary>
    public static class Vendor
    {
        public const ushort Ixtelin = 0x1532;
    }
}
