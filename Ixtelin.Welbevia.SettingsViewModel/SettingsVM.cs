using Ixtelin.Welbevia.Common;

namespace Ixtelin.Welbevia.SettingsViewModel
{
    /// <summary>
    /// The view model behind the settings window (068) and the SETTING plug-in page (319
    /// MainWindow.TabSelection): both bind to GetSettings, the client's application settings (start with
    /// Windows, minimise on start, culture, plugged devices...). Changes made through the bindings
    /// land in the shared ApplicationSetting instance that the rest of the client reads.
    /// </summary>
    public class SettingsVM
    {
        private readonly ApplicationSetting _settings;

        public SettingsVM()
        {
            _settings = ApplicationSetting.GetApplicationSettingInstance();
        }

        public ApplicationSetting GetSettings
        {
            get { return _settings; }
        }
    }
}
