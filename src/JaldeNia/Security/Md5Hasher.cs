using System;

namespace JaldeNia.Security
{
    /// <summary>
    /// MD5 message digest (RFC 1321), computed in managed code.
    /// </summary>
    public static class Md5Hasher
    {
        #region Constants

        /// <summary>
        /// Per-step left rotation amounts.
        /// </summary>
        private static readonly int[] Shifts =
        {
            7, 12, 17, 22, 7, 12, 17, 22, 7, 12, 17, 22, 7, 12, 17, 22,
            5, 9, 14, 20, 5, 9, 14, 20, 5, 9, 14, 20, 5, 9, 14, 20,
            4, 11, 16, 23, 4, 11, 16, 23, 4, 11, 16, 23, 4, 11, 16, 23,
            6, 10, 15, 21, 6, 10, 15, 21, 6, 10, 15, 21, 6, 10, 15, 21
        };

        /// <summary>
        /// Per-step additive constants: floor(abs(sin(i + 1)) * 2^32).
        /// </summary>
        private static readonly uint[] SineTable = CreateSineTable();

        #endregion


        #region Public methods

        /// <summary>
        /// Returns the 16-byte MD5 digest of the data.
        /// </summary>
        /// <param name="data">The bytes to hash</param>
        public static byte[] ComputeHash(byte[] data)
        {
            if (data == null)
                throw new ArgumentNullException(nameof(data));

            // Padding: a 1 bit, zeros up to 56 bytes mod 64, then the bit length (little-endian).
            int paddedLength = ((data.Length + 8) / 64 + 1) * 64;
            byte[] message = new byte[paddedLength];
            Buffer.BlockCopy(data, 0, message, 0, data.Length);
            message[data.Length] = 0x80;
            ulong bitLength = (ulong)data.Length * 8;
            for (int i = 0; i < 8; i++)
                message[paddedLength - 8 + i] = (byte)(bitLength >> (8 * i));

            uint a0 = (uint)MD5InitializerConstant.A;
            uint b0 = (uint)MD5InitializerConstant.B;
            uint c0 = (uint)MD5InitializerConstant.C;
            uint d0 = (uint)MD5InitializerConstant.D;

            uint[] block = new uint[16];
            for (int offset = 0; offset < paddedLength; offset += 64)
            {
                for (int i = 0; i < 16; i++)
                    block[i] = BitConverter.ToUInt32(message, offset + i * 4);

                uint a = a0, b = b0, c = c0, d = d0;
                for (int i = 0; i < 64; i++)
                {
                    uint f;
                    int g;
                    if (i < 16)
                    {
                        f = (b & c) | (~b & d);
                        g = i;
                    }
                    else if (i < 32)
                    {
                        f = (d & b) | (~d & c);
                        g = (5 * i + 1) % 16;
                    }
                    else if (i < 48)
                    {
                        f = b ^ c ^ d;
                        g = (3 * i + 5) % 16;
                    }
                    else
                    {
                        f = c ^ (b | ~d);
                        g = (7 * i) % 16;
                    }

                    uint rotated = a + f + SineTable[i] + block[g];
                    a = d;
                    d = c;
                    c = b;
                    b = b + ((rotated << Shifts[i]) | (rotated >> (32 - Shifts[i])));
                }

                a0 += a;
                b0 += b;
                c0 += c;
                d0 += d;
            }

            byte[] digest = new byte[16];
            Buffer.BlockCopy(new[] { a0, b0, c0, d0 }, 0, digest, 0, 16);
            return digest;
        }

        #endregion


        #region Private methods / helpers

        private static uint[] CreateSineTable()
        {
            uint[] table = new uint[64];
            for (int i = 0; i < 64; i++)
                table[i] = (uint)(long)System.Math.Floor(System.Math.Abs(System.Math.Sin(i + 1)) * 4294967296.0);
            return table;
        }

        #endregion
    }
}
