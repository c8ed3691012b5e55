using Contract.Common;
using Contract.ImportExport;
using Contract.KeymappingsLib;
using Contract.MappingsLib;
using System.Collections.Generic;
using System.Net.Http;

namespace Ixtelin.Welbevia.Common
{
    /// <summary>
    /// Profile export and import, from a file or from the user's cloud copy, on the service's
    /// api/ImportExport actions.
    /// </summary>
    public partial class S3ImportExportClient
    {
        /// <summary>Writes the chosen items to the export file (s3export); Error when the call fails.</summary>
        public S3ExportStatus S3ExportToFile(S3ImportExportItems items)
        {
            return HttpConnectionHelper.RunSync(() => _http.SendValueAsync(HttpMethod.Post, "api/ImportExport/s3export", items, S3ExportStatus.Error));
        }

        public S3ImportStatus S3ImportFromFile(S3ImportExportItems items)
        {
            return HttpConnectionHelper.RunSync(() => _http.SendValueAsync(HttpMethod.Post, "api/ImportExport/s3import", items, S3ImportStatus.Error));
        }

        public S3ImportStatus S3ImportFromCloud(S3CloudImportItems items)
        {
            return HttpConnectionHelper.RunSync(() => _http.SendValueAsync(HttpMethod.Post, "api/ImportExport/s3cloudimport", items, S3ImportStatus.Error));
        }

        /// <summary>The devices of the user's cloud copy like the given device (gets3clouddevices).</summary>
        public List<Device> GetS3Devices(Device device)
        {
            long handle = device != null ? device.Handle : 0;
            return HttpConnectionHelper.RunSync(() => _http.GetAsync<List<Device>>("api/ImportExport/gets3clouddevices?handle=" + handle));
        }

        public List<Profile> GetS3Profiles(uint productId)
        {
            return HttpConnectionHelper.RunSync(() => _http.GetAsync<List<Profile>>("api/ImportExport/gets3cloudprofiles?pid=" + productId));
        }

        public List<Mappings> GetS3Mappings(uint productId)
        {
            return HttpConnectionHelper.RunSync(() => _http.GetAsync<List<Mappings>>("api/ImportExport/gets3cloudmappings?pid=" + productId));
        }

        public List<Keymappings> GetS3Keymappings(uint productId)
        {
            return HttpConnectionHelper.RunSync(() => _http.GetAsync<List<Keymappings>>("api/ImportExport/gets3cloudkeymappings?pid=" + productId));
        }
    }
}
