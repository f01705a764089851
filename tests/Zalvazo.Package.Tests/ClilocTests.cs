using System;
using System.IO;
using System.Linq;
using Xunit;
using Zalvazo.Package.ClientsCommons;

namespace Zalvazo.Package.Tests
{
    public class ClilocTests
    {
        // Version 2, then entries 1, 0 and 3, then a 3-byte tail.
        private static readonly byte[] Plain = TestData.Bytes(w =>
        {
            w.Write(2u); w.Write((ushort)1);
            new ClilocEntry(1, 0, "Hello").WriteEntry(w);
            new ClilocEntry(0, 0, "dropped").WriteEntry(w);
            new ClilocEntry(3, 1, "héllo ✓").WriteEntry(w);
            w.Write(new byte[] { 9, 9, 9 });
        });

        private static void AssertEntries(Cliloc cliloc)
        {
            Assert.Equal(new uint[] { 1, 3 }, cliloc.Strings.Select(s => s.ID));
            Assert.Equal("héllo ✓", cliloc.Strings[1].Text);
            Assert.Equal(1, cliloc.Strings[1].Flag);
        }

        /// <summary>
        /// The forward Burrows-Wheeler transform, with the header that BwtDecompress reads.
        /// </summary>
        private static byte[] Compress(byte[] data)
        {
            var n = data.Length;
            var rows = Enumerable.Range(0, n).ToArray();
            Array.Sort(rows, (a, b) =>
            {
                for (int k = 0; k < n; k++)
                {
                    var d = data[(a + k) % n] - data[(b + k) % n];
                    if (d != 0) return d;
                }
                return 0;
            });
            var primary = Array.IndexOf(rows, 0);
            return new[] { (byte)primary, (byte)(primary >> 8), (byte)(primary >> 16), (byte)0x8E }
                .Concat(rows.Select(r => data[(r + n - 1) % n])).ToArray();
        }

        [Fact]
        public void LoadsAndSavesEntries()
        {
            var cliloc = new Cliloc(Plain);
            AssertEntries(cliloc);

            var file = TestData.TempFile();
            cliloc.Save(file);
            AssertEntries(new Cliloc(file));
            File.Delete(file);

            var empty = new Cliloc();
            Assert.Empty(empty.Strings);
            Assert.Equal(2u, empty.Version);
        }

        [Fact]
        public void LoadsACompressedTable()
        {
            AssertEntries(new Cliloc(Compress(Plain)));
        }
    }
}
