using Contract.ImportExport;

namespace Common.ImportExport
{
    public interface IS3ExportResolver
    {
        //
        // Summary:
        //     Export data.
        // 
        // Parameters:
        //   item                  
        //      - which data type should be export
        //
        // Returns:
        //      - Export operation status
        //
        S3ExportStatus S3Export(S3ImportExportItems item);
    }
}
