using System.IO;
using System.Linq;
using Xunit;
using Zalvazo.Package.ECFiles.Commons;

namespace Zalvazo.Package.Tests
{
    public class TileTests
    {
        [Fact]
        public void ReadsBackAWrittenTileWith200DelimitersAnd200Statics()
        {
            var tile = new Tile(1, 2, -5, 300);
            for (int i = 0; i < 200; i++) tile.Delimiters.Add(new Tile.Delimiter((byte)i, (sbyte)-i, (uint)(1000 + i)));
            for (int i = 0; i < 200; i++) tile.Statics.Add(new Tile.StaticItem((uint)i, (sbyte)(i - 100), (uint)(i * 7)));
            var data = TestData.Bytes(w => { tile.WriteData(w); w.Write((byte)0xEE); });

            using (var reader = new BinaryReader(new MemoryStream(data)))
            {
                var read = new Tile(1, 2, reader);

                Assert.Equal(data.Length - 1, reader.BaseStream.Position);
                Assert.Equal(-5, read.Z);
                Assert.Equal(300, read.TileID);
                Assert.Equal(tile.Delimiters, read.Delimiters);
                Assert.Equal(tile.Statics.Select(s => (s.TileID, s.Z, s.Color)), read.Statics.Select(s => (s.TileID, s.Z, s.Color)));
            }
        }
    }
}
