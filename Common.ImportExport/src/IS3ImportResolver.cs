using Contract.Common;
using Contract.ImportExport;

using System.Collections.Generic;

using Profile = Contract.Common.Profile;
using Mapping = Contract.MappingsLib.Mappings;
using Keymapping = Contract.KeymappingsLib.Keymappings;
using Custom = Contract.MacroLib;

namespace Common.ImportExport
{
    public interface IS3ImportResolver
    {
        //
        // Summary:
        //     Import data. 
        //
        // Parameters:
        //   item
        //      - which data type should be import
        //
        // Returns:
        //      - Import operation status
        //
        S3ImportStatus S3Import(S3ImportExportItems item);

        //
        // Summary:
        //     Import data from the cloud server.
        //
        // Parameters:
        //   item
        //      - which data type should be import
        //
        // Returns:
        //      - Import operation status
        //
        S3ImportStatus S3CloudImport(S3CloudImportItems item);

        //
        // Summary:
        //     Get cloud personal data 
        //
        // Returns:
        //      - Cloud devices, profiles and mappings
        List<Device> GetS3CloudDevices(Device device);
        List<Profile> GetS3CloudProfiles(uint pid);
        List<Mapping> GetS3CloudMappings(uint pid);
        List<Keymapping> GetS3CloudKeymappings(uint pid);
    }
}
