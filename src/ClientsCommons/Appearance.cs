/*
 * Reads and writes a record whose layout depends on a leading subtype byte. Subtype 1 is followed
 * by one byte and one 32-bit value, kept in Sub1. Any other subtype is followed by a 32-bit count
 * and that many pairs of 32-bit values, kept in Sub2. WriteData takes the same branch on SubType.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Zalvazo.Package.ClientsCommons
{
    public class Appearance
    {
        /// <summary>
        /// Only the reading constructor sets this. An Appearance made with the parameterless
        /// constructor has 0 here, so WriteData takes the list branch and needs Sub2 to be set.
        /// </summary>
        public byte SubType { get; }
        public KeyValuePair<byte, uint> Sub1 { get; set; }
        public List<KeyValuePair<uint, uint>> Sub2 { get; set; }

        public Appearance()
        {

        }

        public Appearance(BinaryReader reader)
        {
            SubType = reader.ReadByte();
            if (SubType == 1)
            {
                Sub1 = new KeyValuePair<byte, uint>(reader.ReadByte(), reader.ReadUInt32());
                return;
            }

            Sub2 = new List<KeyValuePair<uint, uint>>();
            // The count is read as a signed value; zero or a negative count gives an empty list.
            // The written count is Sub2.Count, so a negative count becomes 0 on write.
            var count = reader.ReadInt32();
            if (count > 0)
            {
                for (var i = 0; i < count; i++)
                {
                    Sub2.Add(new KeyValuePair<uint, uint>(reader.ReadUInt32(), reader.ReadUInt32()));
                }
            }
        }

        public void WriteData(BinaryWriter writer)
        {
            writer.Write(SubType);
            if (SubType == 1)
            {
                writer.Write(Sub1.Key);
                writer.Write(Sub1.Value);
            }
            else
            {
                writer.Write(Sub2.Count);
                if (Sub2.Count > 0)
                {
                    for (var i = 0; i < Sub2.Count; i++)
                    {
                        writer.Write(Sub2[i].Key);
                        writer.Write(Sub2[i].Value);
                    }
                }
            }
        }
    }
}
