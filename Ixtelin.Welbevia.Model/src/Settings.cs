/*
 * Holds two startup options, loading them from the setting object returned by
 * UtilityFunctions.GetSetting and writing each change straight back to it. Each setter raises a
 * change notification carrying the old and new values, copies the value onto that setting object
 * and calls UpdateSetting. Turning off start-on-startup also turns off minimize-to-tray.
 */
namespace Ixtelin.Welbevia.Model
{
    using Ixtelin.Welbevia.Common;
    using System.Windows;

    public class Settings : ObservableObjectModel
    {
        #region Properties          
        private bool startWhenWindowStarts;
        private bool minimizeToSystemTrayOnStartup;
        #endregion

        public Settings()
        {
            ApplicationSetting setting = UtilityFunctions.GetSetting();

            // When no setting object comes back, both options keep their default of false.
            if (setting != null)
            {
                this.startWhenWindowStarts = setting.StartOnStartUp;
                this.minimizeToSystemTrayOnStartup = setting.MinimizeOnStartUp;
            }
        }

        public bool StartWhenWindowStarts
        {
            get
            {
                return startWhenWindowStarts;
            }
            set
            {
                // Assigning the current value does nothing, so there is no notification and no
                // save.
                if (startWhenWindowStarts != value)
                {
                    bool oldVal = this.startWhenWindowStarts;
                    startWhenWindowStarts = value;
                    OnPropertyChanged<bool>("StartWhenWindowStarts", oldVal, value);
                    UtilityFunctions.GetSetting().StartOnStartUp = value;
                    UtilityFunctions.UpdateSetting();

                    // Clearing goes through the other property's setter, so it notifies and saves
                    // again; setting true leaves minimize-to-tray unchanged.
                    if (!value)
                    {
                        MinimizeToSystemTrayOnStartup = value;
                    }
                }
            }
        }

        public bool MinimizeToSystemTrayOnStartup
        {
            get
            {
                return minimizeToSystemTrayOnStartup;
            }
            set
            {
                if (minimizeToSystemTrayOnStartup != value)
                {
                    bool oldVal = this.minimizeToSystemTrayOnStartup;
                    minimizeToSystemTrayOnStartup = value;
                    OnPropertyChanged<bool>("MinimizeToSystemTrayOnStartup", oldVal, value);
                    UtilityFunctions.GetSetting().MinimizeOnStartUp = value;
                    UtilityFunctions.UpdateSetting();
                }
            }
        }
    }
}
