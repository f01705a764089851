/*
 * Reads and writes one map tile: its height, a 16-bit tile id, a list of edge records and a list
 * of placed objects, all in a fixed binary layout. X and Y are not in the stream, so the reading
 * constructor takes them from the caller. It then reads Z, the id, a one-byte count with that many
 * 6-byte edge records, and a one-byte count with that many 9-byte object records. WriteData writes
 * those fields in the same order, so a tile that is read and then written keeps the same bytes.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Zalvazo.Package.ECFiles.Commons
{
    public class Tile
    {
        /// <summary>
        /// Two bytes here, but edge and object records store their tile ids in four bytes.
        /// </summary>
        public ushort TileID;
        public sbyte X { get; set; }
        public sbyte Y { get; set; }
        public sbyte Z { get; set; }
        public List<Delimiter> Delimiters { get; set; } = new List<Delimiter>();
        public List<StaticItem> Statics { get; set; } = new List<StaticItem>();

        public Tile()
        {
        }

        public Tile(sbyte x, sbyte y, sbyte z, ushort tileID)
        {
            X = x;
            Y = y;
            Z = z;
            TileID = tileID;
        }

        /// <summary>
        /// Edge record of 6 bytes: direction byte, signed height, then a 32-bit tile id. Because it
        /// is a struct, the list holds copies, so changing an element means replacing it in
        /// Delimiters.
        /// </summary>
        public struct Delimiter
        {
            private byte dir;
            public byte Direction { get => dir; set => dir = value; }
            private sbyte z;
            public sbyte Z { get => z; set => z = value; }
            public uint TileID;

            public Delimiter(byte dir, sbyte z, uint tileID)
            {
                Direction = dir;
                Z = z;
                TileID = tileID;
            }

            /// <summary>
            /// Writes fields in the order the reading constructor reads them: byte, sbyte, uint.
            /// </summary>
            public void WriteDelimiter(BinaryWriter writer)
            {
                writer.Write(Direction);
                writer.Write(Z);
                writer.Write(TileID);
            }
        }

        /// <summary>
        /// Object record of 9 bytes, with the id first, then height, then color. Edge records put
        /// the id last instead.
        /// </summary>
        public class StaticItem
        {
            public sbyte Z { get; set; }
            public uint TileID { get; set; }
            public uint Color { get; set; }

            public StaticItem(uint tileID, sbyte z, uint color)
            {
                Z = z;
                TileID = tileID;
                Color = color;
            }

            /// <summary>
            /// Keeps the id, height, color order used when the reading constructor builds a
            /// StaticItem.
            /// </summary>
            public void WriteStaticItem(BinaryWriter writer)
            {
                writer.Write(TileID);
                writer.Write(Z);
                writer.Write(Color);
            }
        }

        /// <summary>
        /// Reads a tile starting at the current reader position and leaves the reader just after
        /// the last object record.
        /// </summary>
        public Tile(sbyte x, sbyte y, BinaryReader reader)
        {
            X = x;
            Y = y;

            // The stream has Z before the id, which is not the parameter order of the four-value
            // constructor.
            Z = reader.ReadSByte();
            TileID = reader.ReadUInt16();
            byte count = reader.ReadByte();
            if (count > 0)
            {
                for (byte i = 0; i < count; i++)
                {
                    Delimiters.Add(new Delimiter(reader.ReadByte(), reader.ReadSByte(), reader.ReadUInt32()));
                }
            }

            count = reader.ReadByte();
            if (count > 0)
            {
                for (byte i = 0; i < count; i++)
                {
                    Statics.Add(new StaticItem(reader.ReadUInt32(), reader.ReadSByte(), reader.ReadUInt32()));
                }
            }
        }

        public void WriteData(BinaryWriter writer)
        {
            writer.Write(Z);
            writer.Write(TileID);
            // Counts are stored in one byte, which keeps only the low 8 bits. Each list must
            // therefore hold 255 entries or fewer for the reader to find the right number of
            // records.
            writer.Write((byte)Delimiters.Count);

            if (Delimiters.Count > 0)
            {
                foreach (var item in Delimiters)
                {
                    item.WriteDelimiter(writer);
                }
            }

            writer.Write((byte)Statics.Count);
            if (Statics.Count > 0)
            {
                foreach (var item in Statics)
                {
                    item.WriteStaticItem(writer);
                }
            }
        }
    }
}
