// Stand-in for Ixtelin.Updater.InstallResult (vendor update client, not in the repo): how a module
// install or uninstall ended.
namespace Ixtelin.Updater
{
    public enum InstallResult
    {
        Successful = 0,
        Failed = 1,
    }
}
