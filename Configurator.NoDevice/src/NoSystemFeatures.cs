using Common.Internal;
using Common.PowerSettingsHandlerLib;

namespace Configurator.NoDevice
{
    public class NoSystemFeatures : ISystemLightingIdleState, ISystemPowerResolver
    {
        public NoSystemFeatures()
        {
            this.Id = 0;
        }
        public int Id
        {
            get; set;
        }
        public uint GetBatteryPercentageValue()
        {
            return 0;
        }
        /// <summary>
        /// The percentage is not stored, so a later read still gives zero.
        /// </summary>
        public bool SetBatteryPercentageValue(uint percentage)
        {
            return true;
        }
        public void SetIdleState(bool state)
        {
            return;
        }
        public bool SetPowerStatusChanged(PowerStatusEnum powerStatus)
        {
            return true;
        }
    }
}
