using System;
using System.Drawing;
using System.IO;
using Xunit;
using Zalvazo.Package.CCFiles;
using Zalvazo.Package.ClientsCommons;

namespace Zalvazo.Package.Tests
{
    public class GumpArtTests
    {
        private static readonly Color Red = new ColorData((ushort)0x7C00).Color;
        private static readonly Color Green = new ColorData((ushort)0x03E0).Color;
        private static readonly Color Blue = new ColorData((ushort)0x001F).Color;

        [Fact]
        public void SavesRowRunsAndLoadsTheSamePixels()
        {
            var image = new Bitmap(3, 2);
            image.SetPixel(0, 0, Red);
            image.SetPixel(1, 0, Red);
            image.SetPixel(0, 1, Blue);
            image.SetPixel(1, 1, Green);
            image.SetPixel(2, 1, Green);
            var file = TestData.TempFile();

            new GumpArt { Image = image }.Save(file);

            // Row offsets 2 and 4 in 4-byte units; each run is a color and a count.
            var expected = TestData.Bytes(w =>
            {
                w.Write(3); w.Write(2); w.Write(2); w.Write(4);
                foreach (var run in new ushort[] { 0x7C00, 2, 0, 1, 0x001F, 1, 0x03E0, 2 }) w.Write(run);
            });
            Assert.Equal(expected, File.ReadAllBytes(file));

            var loaded = new GumpArt(file).Image;
            File.Delete(file);
            Assert.Equal(Red.ToArgb(), loaded.GetPixel(1, 0).ToArgb());
            Assert.Equal(0, loaded.GetPixel(2, 0).A);
            Assert.Equal(Blue.ToArgb(), loaded.GetPixel(0, 1).ToArgb());
            Assert.Equal(Green.ToArgb(), loaded.GetPixel(2, 1).ToArgb());
        }

        [Fact]
        public void EmptyImagesAreRefused()
        {
            var error = Assert.Throws<Exception>(() => new GumpArt().Save("none.bin"));
            Assert.Equal("No image for none.bin!", error.Message);
            Assert.Null(new GumpArt(new byte[8]).Image);
        }
    }
}
