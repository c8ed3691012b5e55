namespace ColorPicker.ColorModels
{
    /// <summary>The colour-model tooltips shown on the picker's component slider.</summary>
    public static class Component_xaml
    {
        public static readonly string strToolTip_Red = "Red";
        public static readonly string strToolTip_Green = "Green";
        public static readonly string strToolTip_Blue = "Blue";
        public static readonly string strToolTip_Hue = "Hue";
        public static readonly string strToolTip_Saturation = "Saturation";
        public static readonly string strToolTip_Brightness = "Brightness";
    }
}
