/*
 * Registers PowerSettingsHandler with the container and declares the delegates, interfaces and
 * enum that its power features use.
 */
using System;
using Common.Internal;
using Common.LightingLib;
using Microsoft.Win32;
using SimpleInjector;
using SimpleInjector.Packaging;

namespace Common.PowerSettingsHandlerLib
{
    public class PowerSettingsHandlerPackage : IPackage
    {
        public void RegisterServices(Container container)
        {
            // One singleton registration is shared by all three interfaces, so each resolves to
            // the same instance, with one set of sleep flags and one set of event subscribers.
            var commonRegistration = Lifestyle.Singleton.CreateRegistration<PowerSettingsHandler>(container);
            container.AddRegistration(typeof(IUserLastInputInfo), commonRegistration);
            container.AddRegistration(typeof(IPowerSettingsLightingState), commonRegistration);
            container.AddRegistration(typeof(ISystemPowerManager), commonRegistration);
        }
    }

    public delegate void OnPowerStatusUpdate(PowerModes powerStatus);

    public delegate void OnBatteryPercentageUpdate(uint percentage);

    /// <summary>
    /// A true result makes PowerSettingsHandler skip a device in its idle path.
    /// </summary>
    public delegate Boolean CheckBatteryLevelFeatureStatus();

    public interface ISystemPowerManager
    {
        event OnPowerStatusUpdate PowerStatusUpdateEvent;
        event OnBatteryPercentageUpdate BatteryPercentageUpdateEvent;
        event CheckBatteryLevelFeatureStatus BatteryLevelFeatureStatusEvent;
    }

    public interface ISystemPowerResolver
    {
        bool SetPowerStatusChanged(PowerStatusEnum powerStatus);
        bool SetBatteryPercentageValue(UInt32 percentage);
        UInt32 GetBatteryPercentageValue();
        int Id { get; set; }
    }

    public interface IUserLastInputInfo
    {
        bool SetLastInputInfo(uint time);
    }

    public enum PowerStatusEnum
    {
        Invalid = -1, // Invalid handling
        RunningOnBattery = 0,
        OnPowerPluggedIn = 1
    }
}
