/*
 * Reads and writes a multi-part structure layout: a 32-bit multi ID, a 32-bit part count, then the
 * parts. Each part is an item ID, three signed 16-bit offsets, two bytes and a counted list of
 * 32-bit name indexes. LoadData builds MultiPart objects from the shared reader and tracks the
 * minimum and maximum offset on each axis as it goes. Save writes the ID, the count and then each
 * part through WritePart in the same order.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Zalvazo.Package.CCFiles
{
    /// <summary>
    /// Class for managing Reading/Writing to MultiCollection Type.
    /// </summary>
    public class MultiCollection
    {
        /// <summary>
        /// Gets the MultiID
        /// </summary>
        public int MultiID { get; set; }

        /// <summary>
        /// Gets or sets the MaxX.
        /// </summary>
        public int MaxX { get; set; }

        /// <summary>
        /// Gets or sets the MaxY.
        /// </summary>
        public int MaxY { get; set; }

        /// <summary>
        /// Gets or sets the MaxZ.
        /// </summary>
        public int MaxZ { get; set; }

        /// <summary>
        /// Gets or sets the MinX.
        /// </summary>
        public int MinX { get; set; }

        /// <summary>
        /// Gets or sets the MinY.
        /// </summary>
        public int MinY { get; set; }

        /// <summary>
        /// Gets or sets the MinZ.
        /// </summary>
        public int MinZ { get; set; }

        /// <summary>
        /// Gets the parts for this multi
        /// </summary>
        public List<MultiPart> Parts { get; set; } = new List<MultiPart>();

        /// <summary>
        /// Returns the Multi Collection file name
        /// </summary>
        public String FileName => $"build/multicollection/{MultiID:000000}.bin";

        /// <summary>
        /// Loads MultiCollection Data from a given file name
        /// </summary>
        /// <param name="fileName">File to load from</param>
        public MultiCollection(String fileName) : this(File.ReadAllBytes(fileName))
        {
        }

        /// <summary>
        /// Loads MultiCollection Data from a given file data
        /// </summary>
        /// <param name="data">File data to load from</param>
        public MultiCollection(byte[] data)
        {
            // Both constructors load data; the class offers no way to build an empty instance.
            LoadData(data);
        }

        /// <summary>
        /// Save MultiCollection to a file in a destination
        /// </summary>
        /// <param name="fileName">File to save to</param>
        public void Save(String fileName)
        {
            // Any exception raised here becomes the same invalid-name message, including one from
            // Path.GetFileName for characters invalid in a path.
            try
            {
                if (Path.GetFileName(fileName).IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                {
                    throw new Exception($"Invalid file name {Path.GetFileName(fileName)}!");
                }
            }
            catch
            {
                throw new Exception($"Invalid file name {fileName}!");
            }

            using (var stream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
            {
                using (var writer = new BinaryWriter(stream))
                {
                    writer.Write(MultiID);
                    // Written as a signed 32-bit integer, while LoadData reads it as unsigned;
                    // both are the same four bytes for any real count.
                    writer.Write(Parts.Count);
                    // With no parts, the file ends after the ID and the zero count.
                    if (Parts.Count <= 0)
                    {
                        return;
                    }

                    foreach (var part in Parts)
                    {
                        part.WritePart(writer);
                    }
                }
            }
        }

        private void LoadData(byte[] data)
        {
            using (var stream = new MemoryStream(data))
            {
                using (var reader = new BinaryReader(stream))
                {
                    MultiID = reader.ReadInt32();

                    var count = reader.ReadUInt32();
                    if (count > 0)
                    {
                        for (var i = 0; i < count; i++)
                        {
                            var part = new MultiPart(reader);
                            // The bounds start at 0, so they always include the origin: parts at X
                            // 3 and 5 give MinX 0 and MaxX 5. They are computed only on load and
                            // do not follow later changes to Parts.
                            MaxX = Math.Max(part.X, MaxX);
                            MaxY = Math.Max(part.Y, MaxY);
                            MaxZ = Math.Max(part.Z, MaxZ);
                            MinX = Math.Min(part.X, MinX);
                            MinY = Math.Min(part.Y, MinY);
                            MinZ = Math.Min(part.Z, MinZ);
                            Parts.Add(part);
                        }
                    }
                }
            }
        }

        public class MultiPart
        {
            /// <summary>
            /// Gets the item ID.
            /// </summary>
            public UInt16 ItemID { get; set; }

            /// <summary>
            /// Gets the X offset.
            /// </summary>
            public short X { get; set; }

            /// <summary>
            /// Gets the Y offset.
            /// </summary>
            public short Y { get; set; }

            /// <summary>
            /// Gets the Z offset.
            /// </summary>
            public short Z { get; set; }

            /// <summary>
            /// Gets unknown byte 1.
            /// </summary>
            public Byte UnknownByte1 { get; set; }

            /// <summary>
            /// Gets unknown byte 2.
            /// </summary>
            public Byte UnknownByte2 { get; set; }

            /// <summary>
            /// Gets the nameindex count.
            /// </summary>
            public List<UInt32> NameIndexes { get; set; } = new List<uint>();

            /// <summary>
            /// Gets package multi flag.
            /// </summary>
            public bool UnknownFlag { get; set; }

            /// <summary>
            /// Reads one part in field order and leaves the reader at the start of the next part.
            /// </summary>
            public MultiPart(BinaryReader reader)
            {
                ItemID = reader.ReadUInt16();
                X = reader.ReadInt16();
                Y = reader.ReadInt16();
                Z = reader.ReadInt16();
                UnknownByte1 = reader.ReadByte();
                UnknownByte2 = reader.ReadByte();
                var nameIndexCount = reader.ReadUInt32();
                // A count of 0xFFFF is treated like zero and reads no indexes; any other count
                // reads that many 32-bit values.
                if (nameIndexCount > 0 && nameIndexCount != 0xFFFF)
                {
                    for (int i = 0; i < nameIndexCount; i++)
                    {
                        NameIndexes.Add(reader.ReadUInt32());
                    }
                }
            }

            public void WritePart(BinaryWriter writer)
            {
                writer.Write(ItemID);
                writer.Write(X);
                writer.Write(Y);
                writer.Write(Z);
                writer.Write(UnknownByte1);
                writer.Write(UnknownByte2);
                // The count is written as a 32-bit int to match the UInt32 the constructor reads.
                // An empty list writes 0, so a part read with 0xFFFF is written back with 0.
                writer.Write(NameIndexes.Count);
                if (NameIndexes.Count > 0)
                {
                    foreach (var nameIndex in NameIndexes)
                    {
                        writer.Write(nameIndex);
                    }
                }
            }
        }
    }
}
