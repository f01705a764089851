using System.IO;
using Xunit;
using Zalvazo.Package.CCFiles;

namespace Zalvazo.Package.Tests
{
    public class MultiCollectionTests
    {
        private static byte[] Multi(uint secondCount) => TestData.Bytes(w =>
        {
            w.Write(9); w.Write(2u);
            w.Write((ushort)100); w.Write((short)3); w.Write((short)-2); w.Write((short)5); w.Write((byte)1); w.Write((byte)2);
            w.Write(2u); w.Write(11u); w.Write(12u);
            w.Write((ushort)101); w.Write((short)5); w.Write((short)4); w.Write((short)1); w.Write((byte)3); w.Write((byte)4);
            w.Write(secondCount);
        });

        [Fact]
        public void LoadsBoundsAndSaves()
        {
            var multi = new MultiCollection(Multi(0xFFFF));

            Assert.Equal(new uint[] { 11, 12 }, multi.Parts[0].NameIndexes);
            Assert.Empty(multi.Parts[1].NameIndexes);
            Assert.Equal((0, 5, -2, 4, 0, 5), (multi.MinX, multi.MaxX, multi.MinY, multi.MaxY, multi.MinZ, multi.MaxZ));

            var file = TestData.TempFile();
            multi.Save(file);
            Assert.Equal(Multi(0), File.ReadAllBytes(file));
            Assert.Equal(101, new MultiCollection(file).Parts[1].ItemID);
            File.Delete(file);
        }
    }
}
