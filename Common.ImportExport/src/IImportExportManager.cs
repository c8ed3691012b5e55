namespace Common.ImportExport
{
    /// <summary>
    /// Moves a user's settings (profiles, mappings, keymaps, macros) out to an export file and back
    /// in from a file or the user's cloud data; the controller (155) talks to it alone.
    /// </summary>
    public interface IImportExportManager : IS3ExportResolver, IS3ImportResolver
    {
    }
}
