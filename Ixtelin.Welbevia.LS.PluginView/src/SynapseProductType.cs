namespace Ixtelin.Welbevia.CustomProperties
{
    /// <summary>
    /// Product type values a device control carries in its LED.ProductType attached property.
    /// Both kinds host a second device control (the mouse placed on them) on their
    /// "cnvMousePlacement" canvas, which the studio visits as well when it reads or assigns LEDs.
    /// </summary>
    public enum SynapseProductType
    {
        /// <summary>A mouse pad (ProductType.MOUSE_MAT).</summary>
        ProductType_MousePad = 5,

        /// <summary>The Chroma mouse mat RZ07-00891.</summary>
        ProductType_ChromaMouseMat_RZ07_00891 = 11,
    }
}
