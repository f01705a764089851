using System.Drawing;
using System.IO;
using Xunit;
using Zalvazo.Package.ClientsCommons;

namespace Zalvazo.Package.Tests
{
    public class ColorDataTests
    {
        [Fact]
        public void ConvertsRGB555AndRGBAForms()
        {
            Assert.Equal(0x7FFF, new ColorData(Color.White).ColorRGB555);
            Assert.Equal(Color.White.ToArgb(), new ColorData((ushort)0x7FFF).Color.ToArgb());
            Assert.Equal(Color.FromArgb(131, 0, 255).ToArgb(), new ColorData((ushort)0x401F).Color.ToArgb());

            // 0 stands for transparent both ways.
            Assert.Equal(0, new ColorData(Color.Transparent).ColorRGB555);
            Assert.True(new ColorData((ushort)0).IsTransparent());

            // The RGBA form keeps R, G, B and writes alpha 255.
            var color = new ColorData(new BinaryReader(new MemoryStream(new byte[] { 10, 20, 30, 40 })));
            Assert.Equal(new byte[] { 10, 20, 30, 255 }, TestData.Bytes(color.WriteRGBAData));
        }
    }
}
