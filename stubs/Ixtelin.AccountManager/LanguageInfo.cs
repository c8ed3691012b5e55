// Stand-in for Ixtelin.AccountManager.LanguageInfo and UILanguage (vendor account manager client,
// not in the repo): the UI language a user chose. The numbers follow Ixtelin.ActionService.Languages
// (and the UI's UtilityFunctions.Languages), so a value casts across.
namespace Ixtelin.AccountManager
{
    public enum UILanguage
    {
        English = 0,
        German = 1,
        Spanish = 2,
        French = 3,
        Japanese = 4,
        Korean = 5,
        Portuguese = 6,
        Russian = 7,
        Chinese_Simplified = 8,
        Chinese_Traditional = 9,
    }

    public class LanguageInfo
    {
        public LanguageInfo(UILanguage language)
        {
            Language = language;
        }

        public UILanguage Language { get; }

        /// <summary>The culture name of the language, e.g. "fr-FR".</summary>
        public string CultureName
        {
            get
            {
                switch (Language)
                {
                    case UILanguage.German: return "de-DE";
                    case UILanguage.Spanish: return "es-ES";
                    case UILanguage.French: return "fr-FR";
                    case UILanguage.Japanese: return "ja-JP";
                    case UILanguage.Korean: return "ko-KR";
                    case UILanguage.Portuguese: return "pt-BR";
                    case UILanguage.Russian: return "ru-RU";
                    case UILanguage.Chinese_Simplified: return "zh-CHS";
                    case UILanguage.Chinese_Traditional: return "zh-CHT";
                    default: return "en-US";
                }
            }
        }
    }
}
