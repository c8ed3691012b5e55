// Stand-in for Ixtelin.ActionService.Languages (vendor client library, not in the repo): the UI
// languages the account manager stores. The order is the UI's own (Ixtelin.Welbevia.Common
// UtilityFunctions.Languages: English 0, German 1, Spanish 2, French 3, Japanese 4, Korean 5,
// Portuguese (Brazil) 6, Russian 7, Chinese simplified 8, traditional 9), so a value casts across.
namespace Ixtelin.ActionService
{
    public enum Languages
    {
        English = 0,
        de_Deutsch = 1,
        es_espanol = 2,
        fr_french = 3,
        ja_japanese = 4,
        ko_korean = 5,
        pt_brazil = 6,
        ru_russian = 7,
        zh_chinese_simplified = 8,
        zh_chinese_traditional = 9,
    }
}
