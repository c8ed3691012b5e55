// Stand-in for Ixtelin.AccountManager.AccountManagerClient (the vendor client of the account manager
// service, which is not rebuilt here). The account is the Windows user, signed in offline. The UI
// theme and language are the user's settings, kept in a small XML file
// (%APPDATA%\Ixtelin\AccountManager\UISettings.xml, or the folder given to SettingsFolder), shared by
// every client of the user; a change made through any client in the process raises UIThemeChanged or
// UILanguageChanged on all of them, as the account manager service notifies its clients.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;
using Ixtelin.ActionService;

namespace Ixtelin.AccountManager
{
    public class AccountManagerClient : IDisposable
    {
        private static readonly object _sync = new object();
        private static readonly List<WeakReference<AccountManagerClient>> _clients = new List<WeakReference<AccountManagerClient>>();
        private static string _settingsFolder;

        public event EventHandler<UIThemeChangedEventArgs> UIThemeChanged;
        public event EventHandler<UILanguageChangedEventArgs> UILanguageChanged;

        /// <summary>
        /// The arguments name the calling app and its key for the account manager service; an
        /// empty pair is the UI's own. They do not change what this stand-in answers.
        /// </summary>
        public AccountManagerClient(string appName, string appKey)
        {
            AppName = appName ?? string.Empty;
            lock (_sync)
            {
                _clients.RemoveAll(w => !w.TryGetTarget(out _));
                _clients.Add(new WeakReference<AccountManagerClient>(this));
            }
        }

        public string AppName { get; }

        /// <summary>Where UISettings.xml is kept; null is the user's application data folder.</summary>
        public static string SettingsFolder
        {
            get
            {
                lock (_sync)
                {
                    return _settingsFolder ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Ixtelin", "AccountManager");
                }
            }
            set
            {
                lock (_sync)
                {
                    _settingsFolder = value;
                }
            }
        }

        private static string SettingsFile => Path.Combine(SettingsFolder, "UISettings.xml");

        /// <summary>
        /// The signed-in user: the Windows user, with a token that stays the same for the user and
        /// machine.
        /// </summary>
        public AccountUser GetCurrentUser()
        {
            string loginId = Environment.UserName;
            using (var sha = SHA256.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + "\\" + loginId));
                return new AccountUser(loginId, Convert.ToBase64String(hash));
            }
        }

        /// <summary>The user's theme; Dark until the user chooses one.</summary>
        public UiTheme GetUITheme()
        {
            string value = ReadSetting("Theme");
            UiTheme theme;
            return value != null && Enum.TryParse(value, out theme) && Enum.IsDefined(typeof(UiTheme), theme) ? theme : UiTheme.Dark;
        }

        public void SetUITheme(UiTheme theme)
        {
            UiTheme old = GetUITheme();
            WriteSetting("Theme", theme.ToString());
            if (old != theme)
            {
                var args = new UIThemeChangedEventArgs(old, theme);
                foreach (var client in LiveClients())
                    client.UIThemeChanged?.Invoke(client, args);
            }
        }

        /// <summary>The user's language; English until the user chooses one.</summary>
        public LanguageInfo GetUILanguage()
        {
            string value = ReadSetting("Language");
            UILanguage language;
            if (value == null || !Enum.TryParse(value, out language) || !Enum.IsDefined(typeof(UILanguage), language))
                language = UILanguage.English;
            return new LanguageInfo(language);
        }

        public void SetUILanguage(Languages language)
        {
            if (!Enum.IsDefined(typeof(Languages), language))
                throw new ArgumentOutOfRangeException(nameof(language));
            var newLanguage = (UILanguage)(int)language;
            UILanguage old = GetUILanguage().Language;
            WriteSetting("Language", newLanguage.ToString());
            if (old != newLanguage)
            {
                var args = new UILanguageChangedEventArgs(newLanguage);
                foreach (var client in LiveClients())
                    client.UILanguageChanged?.Invoke(client, args);
            }
        }

        public void Dispose()
        {
            lock (_sync)
            {
                _clients.RemoveAll(w => !w.TryGetTarget(out var c) || ReferenceEquals(c, this));
            }
        }

        private static List<AccountManagerClient> LiveClients()
        {
            lock (_sync)
            {
                var live = new List<AccountManagerClient>();
                foreach (var w in _clients)
                {
                    if (w.TryGetTarget(out var c))
                        live.Add(c);
                }
                return live;
            }
        }

        private static string ReadSetting(string name)
        {
            lock (_sync)
            {
                try
                {
                    if (!File.Exists(SettingsFile))
                        return null;
                    return XDocument.Load(SettingsFile).Root?.Element(name)?.Value;
                }
                catch (Exception)
                {
                    // A damaged file reads as no choice made.
                    return null;
                }
            }
        }

        private static void WriteSetting(string name, string value)
        {
            lock (_sync)
            {
                XDocument doc = null;
                try
                {
                    if (File.Exists(SettingsFile))
                        doc = XDocument.Load(SettingsFile);
                }
                catch (Exception)
                {
                    doc = null;
                }
                if (doc?.Root == null)
                    doc = new XDocument(new XElement("UISettings"));
                doc.Root.SetElementValue(name, value);
                Directory.CreateDirectory(SettingsFolder);
                doc.Save(SettingsFile);
            }
        }
    }
}
