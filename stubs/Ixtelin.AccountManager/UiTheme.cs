// Stand-in for Ixtelin.AccountManager.UiTheme (vendor account manager client, not in the repo): the
// UI theme a user chose. ModeLight and ModeDark are the names some callers use for the same two.
namespace Ixtelin.AccountManager
{
    public enum UiTheme
    {
        None = 0,
        Light = 1,
        Dark = 2,
        ModeLight = Light,
        ModeDark = Dark,
    }
}
