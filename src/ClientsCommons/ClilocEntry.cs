/*
 * Holds one localized text entry: a 32-bit id, a flag byte and UTF-8 text. In the stream it is
 * stored as id, flag, a 16-bit byte length, then the text bytes. The reading constructor reads one
 * entry from the current position, and WriteEntry writes the same layout back. The typed Equals
 * compares id and text only.
 */
using System;
using System.IO;
using System.Text;

namespace Zalvazo.Package.ClientsCommons
{
    public class ClilocEntry : IEquatable<ClilocEntry>
    {
        public uint ID { get; set; }
        public byte Flag { get; set; }
        public string Text { get; set; }

        public ClilocEntry()
        {

        }

        public ClilocEntry(uint id, byte flag, string text)
        {
            ID = id;
            Flag = flag;
            Text = text;
        }

        public ClilocEntry(BinaryReader reader)
        {
            // An entry needs at least 4+1+2 header bytes. A shorter tail is read and thrown away,
            // so the caller's end-of-stream loop stops. The entry then keeps ID 0 and null Text,
            // and Cliloc skips it.
            if (reader.BaseStream.Length - reader.BaseStream.Position < 7) // Nothing left to read
            {
                var remainingBytes = new byte[reader.BaseStream.Length - reader.BaseStream.Position];
                reader.BaseStream.Read(remainingBytes, 0, remainingBytes.Length);
                return;
            }

            ID = reader.ReadUInt32();
            Flag = reader.ReadByte();

            // The length counts bytes, not characters.
            var length = reader.ReadUInt16();
            var text = reader.ReadBytes(length);

            Text = Encoding.UTF8.GetString(text);
        }

        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return (int)(ID + Text.GetHashCode());
        }

        public bool Equals(ClilocEntry obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(obj, this))
            {
                return true;
            }

            if (GetType() != obj.GetType())
            {
                return false;
            }

            // Flag plays no part here, so two entries that differ only in flag are equal.
            return ID == obj.ID && Text == obj.Text;
        }

        public void WriteEntry(BinaryWriter writer)
        {
            writer.Write(ID);
            writer.Write(Flag);

            // Byte count of the UTF-8 form. For example, "é" writes a length of 2, not 1.
            var textBytes = Encoding.UTF8.GetBytes(Text);
            writer.Write((ushort)textBytes.Length);
            writer.Write(textBytes);
        }
    }
}
