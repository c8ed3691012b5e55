using System;
using System.IO;

namespace Welbevia.Macros.Common.Utilities
{
    /// <summary>File checks of the macro import.</summary>
    public static class IOHelper
    {
        /// <summary>
        /// True when the file starts with a zip signature ("PK" 03 04, or 05 06 for an empty
        /// archive), as the macro files of the previous Synapse version do; false for any other
        /// file and for a file that cannot be read.
        /// </summary>
        public static bool IsZipFile(string filePath)
        {
            try
            {
                using (var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    var header = new byte[4];
                    if (stream.Read(header, 0, 4) < 4)
                        return false;
                    return header[0] == 0x50 && header[1] == 0x4B &&
                           ((header[2] == 0x03 && header[3] == 0x04) || (header[2] == 0x05 && header[3] == 0x06));
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
