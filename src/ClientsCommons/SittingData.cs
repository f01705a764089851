/*
 * Reads and writes an optional sitting record: a flag byte and, only when that flag is set, a
 * 32-bit direction followed by five 32-bit integers (24 more bytes). When the flag is clear, the
 * other properties stay at their defaults and only the flag byte is written.
 */
using System;
using System.IO;

namespace Zalvazo.Package.ClientsCommons
{
    public class SittingData
    {
        public bool HasSittingAnimation { get; set; }
        public Enums.TileSitDirection Direction { get; set; }
        public int ShiftX { get; set; }
        public int ShiftY { get; set; }
        public int Unknown1 { get; set; }
        public int Unknown2 { get; set; }
        public int Unknown3 { get; set; }

        public SittingData(BinaryReader reader)
        {
            // Any nonzero byte counts as true. On write, true is stored as 1.
            HasSittingAnimation = Convert.ToBoolean(reader.ReadByte());
            if (HasSittingAnimation)
            {
                // Parsing the number as a string means a value with no named member is still kept
                // as that number. It is written back unchanged.
                Direction = (Enums.TileSitDirection) Enum.Parse(typeof(Enums.TileSitDirection), reader.ReadUInt32().ToString());
                ShiftX = reader.ReadInt32();
                ShiftY = reader.ReadInt32();
                Unknown1 = reader.ReadInt32();
                Unknown2 = reader.ReadInt32();
                Unknown3 = reader.ReadInt32();
            }
        }

        public void WriteSittingData(BinaryWriter writer)
        {
            writer.Write(Convert.ToByte(HasSittingAnimation));

            if (HasSittingAnimation)
            {
                writer.Write((uint) Direction);
                writer.Write(ShiftX);
                writer.Write(ShiftY);
                writer.Write(Unknown1);
                writer.Write(Unknown2);
                writer.Write(Unknown3);
            }
        }
    }
}
