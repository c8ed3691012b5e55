using Contract.System.PerformanceModeLib;

namespace Ixtelin.Welbevia.Performance
{
    /// <summary>
    /// What the Performance tab shows and edits: the selected mode and, for each of the four modes,
    /// its fan mode (1 auto, 0 manual, as PerformanceMode's settings hold it) and its manual fan
    /// speed in RPM. SetAndLoadDevice fills it from the service; AddBackendCall copies all of it
    /// into the PerformanceMode it sends. Until then it holds the contract's own defaults.
    /// </summary>
    public class PerformanceModel
    {
        public PerformanceModel()
        {
            Mode = PerformanceModeType.Balanced;

            UltrabookFanMode = new UltrabookSetting().Auto;
            ProductivityFanMode = new ProductivitySetting().Auto;
            GamingFanMode = new GamingSetting().Auto;
            BalancedFanMode = new BalancedSetting().Auto;

            UltrabookFanRpm = new UltrabookSetting().FanRPM;
            ProductivityFanRpm = new ProductivitySetting().FanRPM;
            GamingFanRpm = new GamingSetting().FanRPM;
            BalancedFanRpm = new BalancedSetting().FanRPM;
        }

        public PerformanceModeType Mode { get; set; }

        public uint UltrabookFanMode { get; set; }
        public uint ProductivityFanMode { get; set; }
        public uint GamingFanMode { get; set; }
        public uint BalancedFanMode { get; set; }

        public uint UltrabookFanRpm { get; set; }
        public uint ProductivityFanRpm { get; set; }
        public uint GamingFanRpm { get; set; }
        public uint BalancedFanRpm { get; set; }
    }
}
