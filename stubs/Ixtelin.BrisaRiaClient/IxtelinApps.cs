// Stand-in for Ixtelin.ActionService.IxtelinApps (vendor client of the Ixtelin Central tray program,
// not in the repo): the programs that own a tray root and a feedback template.
namespace Ixtelin.ActionService
{
    public enum IxtelinApps
    {
        RCentral = 0,
        Synapse = 1,
    }
}
