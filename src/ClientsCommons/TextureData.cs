/*
 * Reads and writes a texture record whose leading flag byte decides whether anything else follows.
 * When the flag is set, the record holds a byte, a name index, a byte-counted list of 17-byte
 * image entries, then two uint-counted lists of ints and floats. WriteData mirrors the constructor
 * field for field, so a record that was read writes back with the same layout.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Zalvazo.Package.ClientsCommons
{
    public class TextureData
    {
        public bool TextureFlag { get; set; } = false;
        public byte UnknownByte1 { get; set; } = 0;
        public uint NameIndex { get; set; } = 0;

        public List<TextureImageData> ItemsTexture { get; set; } = new List<TextureImageData>();
        public List<int> UnknownIntList { get; set; } = new List<int>();
        public List<float> UnknownFloatList { get; set; } = new List<float>();

        public TextureData() { }

        public TextureData(BinaryReader reader)
        {
            // Any nonzero byte counts as true, and WriteData writes true as 1, so a flag byte of 2
            // reads as set and is written back as 1.
            TextureFlag = Convert.ToBoolean(reader.ReadByte());
            // With the flag clear the record is just this one byte, and every list stays empty.
            if (TextureFlag == false) return;
            UnknownByte1 = reader.ReadByte();
            NameIndex = reader.ReadUInt32();

            // The entry count is a single byte, so at most 255 entries.
            var itemsTextureCount = reader.ReadByte();
            if (itemsTextureCount > 0)
            {
                for (int i = 0; i < itemsTextureCount; i++)
                {
                    // Arguments are evaluated left to right, which fixes the read order of the
                    // five entry fields to match WriteData.
                    ItemsTexture.Add(
                        new TextureImageData(
                            reader.ReadUInt32(),
                            reader.ReadByte(),
                            reader.ReadSingle(),
                            reader.ReadUInt32(),
                            reader.ReadUInt32()
                        )
                    );
                }
            }

            // Read as a uint but written back from the list's int Count; both take 4 bytes, so the
            // layout matches for any list that fits in memory.
            var unknownsCount = reader.ReadUInt32();
            if (unknownsCount > 0)
            {
                for (int i = 0; i < unknownsCount; i++)
                {
                    UnknownIntList.Add(reader.ReadInt32());
                }
            }

            unknownsCount = reader.ReadUInt32();
            if (unknownsCount > 0)
            {
                for (int i = 0; i < unknownsCount; i++)
                {
                    UnknownFloatList.Add(reader.ReadSingle());
                }
            }
        }

        public void WriteData(BinaryWriter writer)
        {
            writer.Write(Convert.ToByte(TextureFlag));
            if (TextureFlag == false) return;
            writer.Write(UnknownByte1);
            writer.Write(NameIndex);
            // The count is cast to a byte, so the list must hold at most 255 entries for the
            // prefix to agree with the entries written after it.
            writer.Write((byte)ItemsTexture.Count);
            if (ItemsTexture.Count > 0)
            {
                for (int i = 0; i < ItemsTexture.Count; i++)
                {
                    writer.Write(ItemsTexture[i].NameIndex);
                    writer.Write(ItemsTexture[i].UnknownByte1);
                    writer.Write(ItemsTexture[i].UnknownFloat1);
                    writer.Write(ItemsTexture[i].UnknownInt1);
                    writer.Write(ItemsTexture[i].UnknownInt2);
                }
            }

            writer.Write(UnknownIntList.Count);
            if (UnknownIntList.Count > 0)
            {
                for (int i = 0; i < UnknownIntList.Count; i++)
                {
                    writer.Write(UnknownIntList[i]);
                }
            }

            writer.Write(UnknownFloatList.Count);
            if (UnknownFloatList.Count > 0)
            {
                for (int i = 0; i < UnknownFloatList.Count; i++)
                {
                    writer.Write(UnknownFloatList[i]);
                }
            }
        }

        /// <summary>
        /// One 17-byte image entry: a uint, a byte, a float and two uints, in stream order.
        /// </summary>
        public struct TextureImageData
        {
            public uint NameIndex { get; set; }
            public byte UnknownByte1 { get; set; }
            public float UnknownFloat1 { get; set; }
            public uint UnknownInt1 { get; set; }
            public uint UnknownInt2 { get; set; }

            public TextureImageData(uint nameIndex, byte unknownByte1, float unknownFloat1, uint unknownInt1, uint unknownInt2)
            {
                this.NameIndex = nameIndex;
                this.UnknownByte1 = unknownByte1;
                this.UnknownFloat1 = unknownFloat1;
                this.UnknownInt1 = unknownInt1;
                this.UnknownInt2 = unknownInt2;
            }
        }
    }
}
