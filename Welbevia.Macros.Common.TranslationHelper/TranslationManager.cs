using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Windows;

namespace Welbevia.Macros.Common.TranslationHelper
{
    /// <summary>
    /// The macro module's texts in the chosen language. A text is looked up by its key in the
    /// UI's string table of the current language (Ixtelin.Welbevia.CommonResources
    /// Strings/StringResources.&lt;culture&gt;.xaml, read once per language), then in the
    /// application's resources (the table the main window has merged); a key found in neither is
    /// shown as itself.
    /// </summary>
    public class TranslationManager
    {
        private const string StringTableUri = "pack://application:,,,/Ixtelin.Welbevia.CommonResources;component/Strings/StringResources.{0}.xaml";

        private static readonly TranslationManager instance = new TranslationManager();

        private readonly object sync = new object();
        private readonly Dictionary<string, ResourceDictionary> stringTables = new Dictionary<string, ResourceDictionary>();
        private CultureInfo currentLanguage = Thread.CurrentThread.CurrentUICulture;

        public static TranslationManager Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// The language texts are given in. Setting it also makes it the UI culture of the calling
        /// (UI) thread, so formatting follows the language.
        /// </summary>
        public CultureInfo CurrentLanguage
        {
            get
            {
                lock (sync)
                {
                    return currentLanguage;
                }
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException(nameof(value));
                lock (sync)
                {
                    currentLanguage = value;
                }
                Thread.CurrentThread.CurrentUICulture = value;
            }
        }

        /// <summary>The text for a key in the current language; the key itself when there is none.</summary>
        public object Translate(string key)
        {
            if (string.IsNullOrEmpty(key))
                return key;

            ResourceDictionary table = GetStringTable(CurrentLanguage);
            if (table != null && table.Contains(key))
                return table[key];

            object text = Application.Current?.TryFindResource(key);
            return text ?? key;
        }

        private ResourceDictionary GetStringTable(CultureInfo language)
        {
            lock (sync)
            {
                ResourceDictionary table;
                if (stringTables.TryGetValue(language.Name, out table))
                    return table;
                try
                {
                    // Pack URIs resolve only inside a WPF application.
                    table = Application.Current == null ? null : new ResourceDictionary
                    {
                        Source = new Uri(string.Format(StringTableUri, language.Name), UriKind.Absolute)
                    };
                }
                catch (Exception)
                {
                    // No table shipped for the language: the application's resources answer.
                    table = null;
                }
                if (Application.Current != null)
                    stringTables[language.Name] = table;
                return table;
            }
        }
    }
}
