using System;
using System.Security.Cryptography;

namespace JaldeNia.Security
{
    /// <summary>
    /// MD5 message digest (RFC 1321).
    /// </summary>
    public static class Md5Hasher
    {
        /// <summary>
        /// Returns the 16-byte MD5 digest of the data.
        /// </summary>
        /// <param name="data">The bytes to hash</param>
        public static byte[] ComputeHash(byte[] data)
        {
            if (data == null)
                throw new ArgumentNullException(nameof(data));

            using (MD5 md5 = MD5.Create())
            {
                return md5.ComputeHash(data);
            }
        }
    }
}
