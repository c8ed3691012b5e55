// Stand-in for Ixtelin.Updater.InstalledModule (vendor update client, not in the repo): a module
// registered as installed for a product (Products\<product>.xml of the update folder).
namespace Ixtelin.Updater
{
    public class InstalledModule
    {
        public string Name { get; set; }

        public string DisplayName { get; set; }

        public string Version { get; set; }
    }
}
