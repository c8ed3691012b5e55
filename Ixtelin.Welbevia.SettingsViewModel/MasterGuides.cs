using System.ComponentModel;

namespace Ixtelin.Welbevia.SettingsViewModel
{
    /// <summary>
    /// The master guides (device manuals) of the products the settings window names by product ID.
    /// The description is the guide's base URL; SettingWindow.MainWindow.getMasterGuide appends the
    /// language's file name ("en.pdf", "fr.pdf", ...) and the result is opened with Process.Start.
    /// Other products take the base URL from their DeviceInstance.OMG.
    /// </summary>
    public enum MasterGuides
    {
        [Description("https://dl.ixtelinzone.com/master-guides/BlackWidowXChroma/")]
        BlackwidowX_Chroma,

        [Description("https://dl.ixtelinzone.com/master-guides/MambaHyperFlux/")]
        Mamba_HyperFlux,

        [Description("https://dl.ixtelinzone.com/master-guides/DeathAdder/")]
        DeathAdder,

        [Description("https://dl.ixtelinzone.com/master-guides/Mamba/")]
        Mamba,

        [Description("https://dl.ixtelinzone.com/master-guides/LanceheadWireless/")]
        Lancehead_Wireless_NoEditionID,

        [Description("https://dl.ixtelinzone.com/master-guides/MambaWireless/")]
        Mamba_WirelessNoEDITION,

        [Description("https://dl.ixtelinzone.com/master-guides/Speedster/")]
        Speedster,
    }
}
