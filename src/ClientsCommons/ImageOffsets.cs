/*
 * Reads and writes a fixed 24-byte record of six ints, a start corner, an end corner and an
 * offset, with x before y in each pair.
 */
using System.IO;

namespace Zalvazo.Package.ClientsCommons
{
    public class ImageOffsets
    {
        public int xStart { get; set; } = 0;
        public int yStart { get; set; } = 0;
        public int xEnd { get; set; }
        public int yEnd { get; set; }
        public int xOffset { get; set; } = 0;
        public int yOffset { get; set; } = 0;

        public ImageOffsets() { }
        /// <summary>
        /// The read order must match WriteData exactly, since the stream has no field markers.
        /// </summary>
        public ImageOffsets(BinaryReader reader)
        {
            xStart = reader.ReadInt32();
            yStart = reader.ReadInt32();
            xEnd = reader.ReadInt32();
            yEnd = reader.ReadInt32();
            xOffset = reader.ReadInt32();
            yOffset = reader.ReadInt32();
        }

        public void WriteData(BinaryWriter writer)
        {
            writer.Write(xStart);
            writer.Write(yStart);
            writer.Write(xEnd);
            writer.Write(yEnd);
            writer.Write(xOffset);
            writer.Write(yOffset);
        }
    }
}
