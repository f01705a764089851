/*
 * Builds test input in code: bytes written through a BinaryWriter, and temporary file names.
 */
using System;
using System.IO;

namespace Zalvazo.Package.Tests
{
    static class TestData
    {
        public static byte[] Bytes(Action<BinaryWriter> write)
        {
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream))
            {
                write(writer);
                writer.Flush();
                return stream.ToArray();
            }
        }

        public static string TempFile() => Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".bin");

        /// <summary>
        /// A name with a character invalid in file names, in the temporary folder.
        /// </summary>
        public static string InvalidFile() => Path.GetTempPath() + Guid.NewGuid().ToString("N") + "\0.bin";
    }
}
