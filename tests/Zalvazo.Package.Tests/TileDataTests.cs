using System;
using System.IO;
using System.Linq;
using Xunit;
using Zalvazo.Package.ClientsCommons;
using Zalvazo.Package.ClientsCommons.Enums;

namespace Zalvazo.Package.Tests
{
    public class TileDataTests
    {
        private static void WriteTexture(BinaryWriter w)
        {
            w.Write((byte)1); w.Write((byte)4); w.Write(77u);
            w.Write((byte)1); w.Write(78u); w.Write((byte)5); w.Write(1.5f); w.Write(6u); w.Write(7u);
            w.Write(1u); w.Write(-8);
            w.Write(1u); w.Write(2.5f);
        }

        private static readonly byte[] Record = TestData.Bytes(w =>
        {
            w.Write((ushort)3); w.Write(500u); w.Write(1234u); w.Write((byte)1); w.Write((byte)0);
            w.Write(0.5f); w.Write(0.25f); w.Write(0); w.Write(99); w.Write(1f); w.Write(400);
            w.Write((byte)9); w.Write(2f); w.Write(11); w.Write(3f); w.Write(4f); w.Write(12u);
            w.Write(0x10L); w.Write(long.MinValue | 0x30L); w.Write(2);
            for (int i = 0; i < 12; i++) w.Write(i - 3);
            // Properties1: Layer, Animation and an unnamed key; Properties2: one entry.
            w.Write((byte)3); w.Write((byte)1); w.Write(5); w.Write((byte)2); w.Write(700); w.Write((byte)9); w.Write(42);
            w.Write((byte)1); w.Write((byte)3); w.Write(8);
            w.Write(2u); w.Write(1); w.Write(2); w.Write(3); w.Write(4);
            // Appearances of subtype 1 and of the list subtype.
            w.Write(2u); w.Write((byte)1); w.Write((byte)6); w.Write(60u); w.Write((byte)2); w.Write(1); w.Write(61u); w.Write(62u);
            w.Write((byte)1); w.Write(3u); w.Write(10); w.Write(-10); w.Write(13); w.Write(14); w.Write(15);
            w.Write(new byte[] { 10, 20, 30, 40 });
            WriteTexture(w); w.Write((byte)0); w.Write((byte)0); w.Write((byte)0);
            // Two effects: the count byte, then the records.
            w.Write((byte)2); w.Write(1); w.Write(5); w.Write(6); w.Write(3);
        });

        [Fact]
        public void LoadsEveryBlockAndSavesTheSameBytes()
        {
            var tile = new TileData(Record);

            Assert.Equal(1234u, tile.TileID);
            Assert.Equal(99, tile.UnknownColor1);
            Assert.Equal(12u, tile.UnknownInt2);
            Assert.Equal((TileFlag)(long.MinValue | 0x30L), tile.FlagsFull);
            Assert.Equal(2, tile.Facing);
            Assert.Equal(8, tile.CCImage.yOffset);
            Assert.Equal(5, tile.Layer);
            Assert.Equal(700, tile.AnimationID);
            Assert.Equal((TileArtProperties)9, tile.Properties1[2].Key);
            Assert.Equal(8, tile.Properties2.Single().Value);
            Assert.Equal(new[] { 1, 2, 3, 4 }, tile.StackAliases.SelectMany(p => new[] { p.Key, p.Value }));
            Assert.Equal(60u, tile.Appearances[0].Sub1.Value);
            Assert.Equal(62u, tile.Appearances[1].Sub2.Single().Value);
            Assert.Equal((TileSitDirection)3, tile.Sitting.Direction);
            Assert.Equal(-10, tile.Sitting.ShiftY);
            Assert.Equal(40, tile.RadarColor.A);
            Assert.Equal(2.5f, tile.WorldArtTexture.UnknownFloatList.Single());
            Assert.Equal(7u, tile.WorldArtTexture.ItemsTexture.Single().UnknownInt2);
            Assert.False(tile.LightTexture.TextureFlag);
            Assert.Equal(new[] { Effect.EffectsTypes.EFFECT01, Effect.EffectsTypes.EFFECT03 }, tile.Effects.Select(e => e.EffectID).ToArray());

            var file = TestData.TempFile();
            tile.Save(file);
            Assert.Equal(Record, File.ReadAllBytes(file));
            Assert.Equal(700, new TileData(file).AnimationID);
            File.Delete(file);
        }

        [Fact]
        public void ColorEqualToTileIDReadsAsWhite()
        {
            var data = (byte[])Record.Clone();
            BitConverter.GetBytes(1234).CopyTo(data, 24);

            Assert.Equal(-1, new TileData(data).UnknownColor1);
        }

        [Fact]
        public void SaveToAnInvalidNameThrows()
        {
            var error = Assert.Throws<Exception>(() => new TileData(Record).Save(TestData.InvalidFile()));
            Assert.StartsWith("Invalid file name", error.Message);
        }
    }
}
