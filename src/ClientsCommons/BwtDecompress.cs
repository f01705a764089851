/*
 * Undoes the Burrows-Wheeler transform of a compressed text table. The layout is a 4-byte
 * little-endian header whose top byte (the fourth byte) is the 0x8E marker and whose low 24 bits
 * hold the primary index, the row of the original bytes among their sorted rotations; the rest is
 * the last column of those sorted rotations. Decompress rebuilds the original bytes from the last
 * column by the last-to-first mapping, from the final byte back to the first.
 */
namespace Zalvazo.Package.ClientsCommons
{
    /// <summary>
    /// Decompresses a Burrows-Wheeler transformed text table.
    /// </summary>
    public static class BwtDecompress
    {
        /// <summary>
        /// Returns the original bytes of a transformed buffer.
        /// </summary>
        /// <param name="data">Header and last column</param>
        public static byte[] Decompress(byte[] data)
        {
            var primaryIndex = data[0] | (data[1] << 8) | (data[2] << 16);
            var length = data.Length - 4;

            // firstRow[b] is the first sorted row that starts with byte b, and rank[i] counts the
            // earlier rows whose last byte equals row i's.
            var firstRow = new int[256];
            var rank = new int[length];
            for (int i = 0; i < length; i++)
            {
                rank[i] = firstRow[data[i + 4]]++;
            }

            for (int b = 0, sum = 0; b < 256; b++)
            {
                var count = firstRow[b];
                firstRow[b] = sum;
                sum += count;
            }

            var output = new byte[length];
            for (int i = length - 1, row = primaryIndex; i >= 0; i--)
            {
                output[i] = data[row + 4];
                row = firstRow[output[i]] + rank[row];
            }

            return output;
        }
    }
}
