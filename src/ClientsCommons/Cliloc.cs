/*
 * Loads and saves a table of localized text entries. The input is read whole, either from a file
 * or from a given array. If its fourth byte is 0x8E, the bytes first go through BwtDecompress;
 * otherwise they are parsed directly. The parsed layout is a 4-byte version, a 2-byte value, then
 * ClilocEntry records up to the end. Save always writes the uncompressed layout. A table built
 * with the parameterless constructor starts empty, with Version 2 and UnknownShort1 set to 1.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Zalvazo.Package.ClientsCommons
{
    public class Cliloc
    {
        public uint Version { get; set; }
        public ushort UnknownShort1 { get; set; }
        public List<ClilocEntry> Strings { get; } = new List<ClilocEntry>();

        public Cliloc()
        {
            Version = 2;
            UnknownShort1 = 1;
        }

        public Cliloc(string fileName)
        {
            byte[] data;
            using (var fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
                data = new byte[fs.Length];
                int bytesCount;
                int size = 0;
                // Reads in chunks of at most 4096 bytes, each capped by the space left in the
                // array. Once the array is full the requested count is 0, Read returns 0 and the
                // loop ends.
                while ((bytesCount = fs.Read(data, size, Math.Min(4096, data.Length - size))) > 0)
                {
                    size += bytesCount;
                }
            }

            LoadData(data);
        }

        public Cliloc(byte[] data)
        {
            LoadData(data);
        }

        public void Save(string fileName)
        {
            try
            {
                // A name containing characters that are not allowed in file names throws before
                // any file is created.
                if (Path.GetFileName(fileName).IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                    throw new Exception($"Invalid file name {Path.GetFileName(fileName)}!");
            }
            catch
            {
                throw new Exception($"Invalid file name {fileName}!");
            }

            // FileMode.Create replaces any existing file of that name.
            using (var file = new FileStream(fileName, FileMode.Create, FileAccess.Write))
            {
                using (var bin = new BinaryWriter(file))
                {
                    bin.Write(Version);
                    bin.Write(UnknownShort1);
                    foreach (var cur in Strings)
                    {
                        cur.WriteEntry(bin);
                    }
                }
            }
        }

        private void LoadData(byte[] data)
        {
            byte[] receive;
            // The marker is checked at index 3, so the input must be at least 4 bytes long.
            if (data[3] == 0x8E)
            {
                receive = BwtDecompress.Decompress(data);
            }
            else
            {
                receive = data;
            }

            using (var ms = new MemoryStream(receive))
            {
                using (var bin = new BinaryReader(ms))
                {
                    Version = bin.ReadUInt32();
                    UnknownShort1 = bin.ReadUInt16();
                    // Each ClilocEntry either reads at least 7 bytes or uses up the short tail, so
                    // the position always moves forward and the loop ends.
                    while (bin.BaseStream.Length != bin.BaseStream.Position)
                    {
                        var entry = new ClilocEntry(bin);
                        // Entries with ID 0 are dropped, including the empty one made from
                        // leftover tail bytes.
                        if (entry.ID != 0)
                            Strings.Add(entry);
                    }
                }
            }
        }
    }
}
