// Stand-in for Ixtelin.IxtelinInstallerUtility.ISoftwareModule (vendor library, not in the repo):
// one installed module as read from its manifest.
namespace Ixtelin.IxtelinInstallerUtility
{
    public interface ISoftwareModule
    {
        /// <summary>
        /// The module that carries the product's version.
        /// </summary>
        bool IsPrimaryModule { get; }

        /// <summary>
        /// Dotted version text, e.g. "3.1.0".
        /// </summary>
        string Version { get; }

        /// <summary>
        /// The module as an UpdateUtility.ModulesResponse XML document holding just this module.
        /// </summary>
        string ToModuleResponseString();
    }
}
