/*
 * Produces and compares MD5 digests of strings as lowercase hexadecimal text.
 */
namespace Common.OnBoardMemLib
{
    using System;
    using System.Security.Cryptography;
    using System.Text;

    public static class OnboardMemMD5
    {
        public static string GetHash(string input)
        {
            using (var md5Hash = MD5.Create())
            {
                return GetHash(md5Hash, input);
            }
        }

        /// <summary>
        /// Hashes input and compares it with hash ignoring letter case, so an uppercase stored
        /// digest still matches.
        /// </summary>
        public static bool VerifyHash(string input, string hash)
        {
            using (var md5Hash = MD5.Create())
            {
                var inputHash = GetHash(md5Hash, input);
                return CompareHashes(inputHash, hash);
            }
        }

        public static bool CompareHashes(string hash1, string hash2)
        {
            var comparer = StringComparer.OrdinalIgnoreCase;
            return (comparer.Compare(hash1, hash2) == 0);
        }

        /// <summary>
        /// Hashes the UTF-8 bytes of input and writes two lowercase hex digits per byte, so the
        /// 16-byte digest becomes a 32-character string; e.g. a byte of 10 becomes 0a.
        /// </summary>
        static string GetHash(MD5 md5Hash, string input)
        {
            var data = md5Hash.ComputeHash(Encoding.UTF8.GetBytes(input));
            var sBuilder = new StringBuilder();

            for (int i = 0; i < data.Length; i++)
            {
                sBuilder.Append(data[i].ToString("x2"));
            }

            return sBuilder.ToString();
        }
        }
}
