using System;
using System.Drawing;
using System.IO;
using System.Linq;
using Xunit;
using Zalvazo.Package.CCFiles;
using Zalvazo.Package.ClientsCommons.Enums;

namespace Zalvazo.Package.Tests
{
    public class AnimationTests
    {
        // Frame sizes by FrameIndex, two frames a direction; FrameIndex 2 is empty.
        private static readonly short[,] Sizes = { { 2, 2 }, { 4, 3 }, { 0, 0 }, { 1, 1 }, { 3, 1 }, { 1, 2 }, { 1, 1 }, { 2, 1 }, { 1, 1 }, { 1, 1 } };

        // Palette: transparent black, red, blue; frame pixels cycle through it.
        private static readonly byte[] Data = TestData.Bytes(w =>
        {
            w.Write(new[] { (byte)'A', (byte)'M', (byte)'O', (byte)'F' });
            w.Write(3u); w.Write(123u); w.Write(7u);
            w.Write((short)-1); w.Write((short)-2); w.Write((short)3); w.Write((short)4);
            w.Write(3u); w.Write(40u); w.Write(10u); w.Write(52u);
            w.Write(new byte[] { 0, 0, 0, 255, 255, 0, 0, 255, 0, 0, 255, 255 });
            for (int i = 0; i < 10; i++)
            {
                w.Write((ushort)4); w.Write((ushort)i); w.Write(Sizes[i, 0]); w.Write(Sizes[i, 1]);
                for (int p = 0; p < Sizes[i, 0] * Sizes[i, 1]; p++) w.Write((byte)((p + i / 3) % 3));
            }
        });

        [Fact]
        public void LoadsFramesAndDrawsCenteredSpriteSheets()
        {
            var animation = new Animation(Data);

            Assert.Equal(7u, animation.ID);
            Assert.Equal(4u, animation.ActionID);
            Assert.Equal(new[] { 0, 255, 0 }, animation.Colors.Select(c => (int)c.Color.R));
            Assert.Equal(10, animation.Frames.Count);
            Assert.Equal(4, animation.Width);
            Assert.Equal(3, animation.Height);

            var south = animation.GetSpriteSheet(AnimationDirection.South);
            Assert.Equal(2, south.Count);
            Assert.Equal(new Size(4, 3), south[0].Size);
            // Frame 0 (2x2: transparent, red / blue, transparent) sits at (1, 0).
            Assert.Equal(0, south[0].GetPixel(1, 0).A);
            Assert.Equal(Color.Red.ToArgb(), south[0].GetPixel(2, 0).ToArgb());
            Assert.Equal(Color.Blue.ToArgb(), south[0].GetPixel(1, 1).ToArgb());
            Assert.Equal(0, south[0].GetPixel(0, 0).A);
            Assert.Equal(0, south[0].GetPixel(1, 2).A);

            // FrameIndex 2 is empty and skipped; FrameIndex 3 is a red pixel at the centre.
            var southWest = animation.GetSpriteSheet(AnimationDirection.SouthWest).Single();
            Assert.Equal(Color.Red.ToArgb(), southWest.GetPixel(1, 1).ToArgb());
        }

        [Fact]
        public void WrongSignatureLoadsNothing()
        {
            var data = (byte[])Data.Clone();
            data[1] = (byte)'X';
            var animation = new Animation(data);

            Assert.Empty(animation.Colors);
            Assert.Empty(animation.Frames);
        }

        [Fact]
        public void SavesWhatItLoads()
        {
            var file = TestData.TempFile();
            new Animation(Data).Save(file);

            Assert.Equal(Data, File.ReadAllBytes(file));
            Assert.Equal(10, new Animation(file).Frames.Count);
            File.Delete(file);
        }

        [Fact]
        public void SaveToAnInvalidNameThrowsAndCreatesNoFile()
        {
            var file = TestData.InvalidFile();
            var error = Assert.Throws<Exception>(() => new Animation(Data).Save(file));

            Assert.StartsWith("Invalid file name", error.Message);
            Assert.Empty(Directory.GetFiles(Path.GetTempPath(), Path.GetFileName(file.Split('\0')[0]) + "*"));
        }
    }
}
