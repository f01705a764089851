/*
 * Wraps a System.Drawing.Color and converts between it and two stored forms: four bytes in R, G,
 * B, A order, and a 16-bit value with 5 bits per channel plus a top bit. In the 16-bit form, 0
 * stands for transparent. The comparison helpers ignore alpha and look only at the RGB bits.
 */
using System.IO;

namespace Zalvazo.Package.ClientsCommons
{
    public class ColorData
    {
        public static System.Drawing.Color Transparent = System.Drawing.Color.FromArgb(0, 0, 0, 0);
        public System.Drawing.Color Color { get; set; }

        /// <summary>
        /// Each channel keeps its top 5 bits; alpha of 128 or more sets 0x8000, which the XOR then
        /// flips. For example, opaque white gives 0x8000|0x7C00|0x03E0|0x1F = 0xFFFF, and after the
        /// XOR it is 0x7FFF.
        /// </summary>
        public ushort ColorRGB555 => Color.ToArgb() == System.Drawing.Color.Transparent.ToArgb() ||
                                     Color.ToArgb() == Transparent.ToArgb() ? (ushort) 0 : (ushort) ((((Color.A >= 128) ? 0x8000 : 0) | ((Color.R & 0xF8) << 7) | ((Color.G & 0xF8) << 2) | (Color.B >> 3)) ^ 32768);

        public ColorData()
        {

        }

        public ColorData(BinaryReader reader)
        {
            var r = reader.ReadByte();
            var g = reader.ReadByte();
            var b = reader.ReadByte();
            var a = reader.ReadByte();

            // The three-argument FromArgb gives alpha 255, so WriteRGBAData writes 255 as the
            // fourth byte, whatever byte was read.
            Color = System.Drawing.Color.FromArgb(r, g, b);
        }

        public ColorData(byte R, byte G, byte B, byte Alpha)
        {
            Color = System.Drawing.Color.FromArgb(Alpha, R, G, B);
        }

        public ColorData(System.Drawing.Color color)
        {
            Color = color;
        }

        public ColorData(ushort colorRGB555)
        {
            if (colorRGB555 == 0x0000)
            {
                Color = System.Drawing.Color.Transparent;
                return;
            }

            // Undoes the XOR, then scales each 5-bit field from 0..31 to 0..255 using integer
            // division. For example, 0x7FFF becomes 0xFFFF, so every field is 31, which maps to
            // 255 (white). A field of 16 maps to 4080/31 = 131. Alpha is always 255.
            colorRGB555 ^= 0x8000;
            var red = (colorRGB555 & 0x7C00) >> 10;
            red = red * 255 / 0x001f;
            var green = (colorRGB555 & 0x03E0) >> 5;
            green = green * 255 / 0x001f;
            var blue = (colorRGB555 & 0x001F);
            blue = blue * 255 / 0x001f;

            Color = System.Drawing.Color.FromArgb(255, red, green, blue);

        }

        public void WriteRGBAData(BinaryWriter writer)
        {
            writer.Write(Color.R);
            writer.Write(Color.G);
            writer.Write(Color.B);
            writer.Write(Color.A);
        }

        public void WriteRGB555Data(BinaryWriter writer)
        {
            writer.Write(ColorRGB555);
        }

        /// <summary>
        /// Returns equal or not equal, not an ordering. Only the low 24 RGB bits are compared.
        /// </summary>
        public bool CompareTo(ColorData c)
        {
            return (c.Color.ToArgb() & 0xFFFFFF) == (Color.ToArgb() & 0xFFFFFF);
        }

        public bool IsTransparent()
        {
            // Color.Transparent has white RGB, and the static Transparent has black RGB. Since
            // only RGB is compared, any pure white or pure black color counts as transparent,
            // whatever its alpha.
            return (Color.ToArgb() & 0xFFFFFF) == (System.Drawing.Color.Transparent.ToArgb() & 0xFFFFFF) || (Color.ToArgb() & 0xFFFFFF) == (Transparent.ToArgb() & 0xFFFFFF);
        }

        public static bool IsTransparent(System.Drawing.Color c)
        {
            return (c.ToArgb() & 0xFFFFFF) == (System.Drawing.Color.Transparent.ToArgb() & 0xFFFFFF) || (c.ToArgb() & 0xFFFFFF) == (Transparent.ToArgb() & 0xFFFFFF);
        }
    }
}
