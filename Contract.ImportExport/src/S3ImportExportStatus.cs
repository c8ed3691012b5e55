/*
 * Outcome codes for exports and imports. Both enums share Invalid, Error and Success at -1, 0 and
 * 1, and imports add three codes for specific failures.
 */
using System.Runtime.Serialization;

namespace Contract.ImportExport
{
    [DataContract]
    public enum S3ExportStatus
    {
        [EnumMember]
        Invalid = -1,
        [EnumMember]
        Error = 0,
        [EnumMember]
        Success = 1,
    }

    [DataContract]
    public enum S3ImportStatus
    {
        [EnumMember]
        Invalid = -1,
        [EnumMember]
        Error = 0,
        [EnumMember]
        Success = 1,
        [EnumMember]
        FileNotFound = 2,
        [EnumMember]
        Incompatible_Device = 3,
        [EnumMember]
        NoProfilesImported = 4,
    }
}
