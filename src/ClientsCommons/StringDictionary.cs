/*
 * Loads and saves a string table: an 8-byte header value, a 4-byte string count, a 2-byte value,
 * then each string as a 2-byte length followed by that many UTF-8 bytes. Both data constructors
 * parse through LoadData, which appends to Strings, and Save rebuilds the file from the current
 * list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Zalvazo.Package.ClientsCommons
{
    public class StringDictionary
    {
        /// <summary>
        /// Set only by LoadData from the header; Save writes Strings.Count instead, so this value
        /// does not follow later changes to the list.
        /// </summary>
        public uint StringsCount { get; private set; }
        public long Unknown1 { get; set; } = 0;
        public short Unknown2 { get; set; }
        public List<String> Strings { get; } = new List<String>();

        public StringDictionary() { }

        public StringDictionary(String fileName)
        {
            LoadData(File.ReadAllBytes(fileName));
        }

        public StringDictionary(byte[] data)
        {
            LoadData(data);
        }

        public void Save(String fileName)
        {
            // Any exception raised while checking the name is replaced by the same
            // invalid-file-name exception.
            try
            {
                if (Path.GetFileName(fileName).IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                {
                    throw new Exception(string.Format("Invalid file name {0}!", Path.GetFileName(fileName)));
                }
            }
            catch
            {
                throw new Exception(string.Format("Invalid file name {0}!", fileName));
            }

            // FileMode.Create overwrites an existing file.
            using (FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
            {
                using (BinaryWriter writer = new BinaryWriter(stream))
                {
                    writer.Write(Unknown1);
                    writer.Write(Strings.Count);
                    writer.Write(Unknown2);

                    for (int i = 0; i < Strings.Count; i++)
                    {
                        var strBytes = Encoding.UTF8.GetBytes(Strings[i]);
                        // Each string's UTF-8 form must be at most 65535 bytes, the largest length
                        // the 2-byte prefix holds.
                        writer.Write((ushort)strBytes.Length);
                        writer.Write(strBytes);
                    }
                }
            }
        }

        private void LoadData(Byte[] data)
        {
            using (MemoryStream ms = new MemoryStream(data))
            {
                using (BinaryReader reader = new BinaryReader(ms))
                {
                    this.Unknown1 = reader.ReadInt64();
                    this.StringsCount = reader.ReadUInt32();
                    this.Unknown2 = reader.ReadInt16();

                    for (int i = 0; i < StringsCount; i++)
                    {
                        var strSize = reader.ReadUInt16();
                        // The length counts bytes, not characters, so a multibyte character uses
                        // several of the counted bytes.
                        Strings.Add(Encoding.UTF8.GetString(reader.ReadBytes(strSize)));
                    }
                }
            }
        }
    }
}
