/*
 * Reads and writes a tree of effect records, each an int type ID followed by a payload whose
 * layout depends on that ID. The Effect constructor reads the ID and hands the shared reader to
 * the matching nested class, which consumes exactly its own payload and may construct further
 * Effect instances for child lists. WriteData mirrors this by writing the ID and calling the same
 * class's WriteEffect. Records carry no length, so every reader and writer must keep the same
 * field order and widths, or all data after that record is misaligned. Only the member matching
 * EffectID is populated; the others stay null.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;

namespace Zalvazo.Package.ClientsCommons
{
    public class Effect
    {
        /// <summary>
        /// Selects both the payload layout and which m_effect member holds the data; it is stored
        /// as a 4-byte int, EFFECT00 as 0 through EFFECT17 as 17.
        /// </summary>
        public EffectsTypes EffectID { get; set; }

        public int unknownInt1 { get; set; }

        /// <summary>
        /// The reading constructor fills only the member whose number matches EffectID, and
        /// WriteData dereferences only that one, so it must be non-null before writing, including
        /// on objects built with the parameterless constructor.
        /// </summary>
        public EFFECT00 m_effect0 { get; set; } = null;
        public EFFECT01 m_effect1 { get; set; } = null;
        public EFFECT02 m_effect2 { get; set; } = null;
        public EFFECT03 m_effect3 { get; set; } = null;
        public EFFECT04 m_effect4 { get; set; } = null;
        public EFFECT05 m_effect5 { get; set; } = null;
        public EFFECT06 m_effect6 { get; set; } = null;
        public EFFECT07 m_effect7 { get; set; } = null;
        public EFFECT08 m_effect8 { get; set; } = null;
        public EFFECT09 m_effect9 { get; set; } = null;
        public EFFECT10 m_effect10 { get; set; } = null;
        public EFFECT11 m_effect11 { get; set; } = null;
        public EFFECT12 m_effect12 { get; set; } = null;
        public EFFECT13 m_effect13 { get; set; } = null;
        public EFFECT14 m_effect14 { get; set; } = null;
        public EFFECT15 m_effect15 { get; set; } = null;
        public EFFECT16 m_effect16 { get; set; } = null;
        public EFFECT17 m_effect17 { get; set; } = null;

        /// <summary>
        /// Leaves EffectID at its default, EFFECT00, with every payload null, so a caller must
        /// assign the member matching EffectID before calling WriteData.
        /// </summary>
        public Effect() { }

        /// <summary>
        /// Consumes one record from the reader's current position and leaves the reader just after
        /// it, so callers can read records back to back.
        /// </summary>
        public Effect(BinaryReader reader)
        {
            // Child lists recurse into this constructor, so very deep nesting raises
            // InsufficientExecutionStackException here instead of overflowing the stack.
            RuntimeHelpers.EnsureSufficientExecutionStack();

            // An ID outside 0 to 17 matches no case: no payload is read, every member stays null,
            // and the next bytes are left for whatever reads after this record.
            EffectID = (EffectsTypes)reader.ReadInt32();

            switch (EffectID)
            {
                case EffectsTypes.EFFECT00:
                    m_effect0 = new EFFECT00(reader);
                    break;
                case EffectsTypes.EFFECT01:
                    m_effect1 = new EFFECT01(reader);
                    break;
                case EffectsTypes.EFFECT02:
                    m_effect2 = new EFFECT02(reader);
                    break;
                case EffectsTypes.EFFECT03:
                    m_effect3 = new EFFECT03(reader);
                    break;
                case EffectsTypes.EFFECT04:
                    m_effect4 = new EFFECT04(reader);
                    break;
                case EffectsTypes.EFFECT05:
                    m_effect5 = new EFFECT05(reader);
                    break;
                case EffectsTypes.EFFECT06:
                    m_effect6 = new EFFECT06(reader);
                    break;
                case EffectsTypes.EFFECT07:
                    m_effect7 = new EFFECT07(reader);
                    break;
                case EffectsTypes.EFFECT08:
                    m_effect8 = new EFFECT08(reader);
                    break;
                case EffectsTypes.EFFECT09:
                    m_effect9 = new EFFECT09(reader);
                    break;
                case EffectsTypes.EFFECT10:
                    m_effect10 = new EFFECT10(reader);
                    break;
                case EffectsTypes.EFFECT11:
                    m_effect11 = new EFFECT11(reader);
                    break;
                case EffectsTypes.EFFECT12:
                    m_effect12 = new EFFECT12(reader);
                    break;
                case EffectsTypes.EFFECT13:
                    m_effect13 = new EFFECT13(reader);
                    break;
                case EffectsTypes.EFFECT14:
                    m_effect14 = new EFFECT14(reader);
                    break;
                case EffectsTypes.EFFECT15:
                    m_effect15 = new EFFECT15(reader);
                    break;
                case EffectsTypes.EFFECT16:
                    m_effect16 = new EFFECT16(reader);
                    break;
                case EffectsTypes.EFFECT17:
                    m_effect17 = new EFFECT17(reader);
                    break;
            }
        }

        /// <summary>
        /// Writes the 4-byte ID and then the payload of the member chosen by EffectID. Example: an
        /// EFFECT02 holding an EFFECT01 and an EFFECT03 writes ID 2, count 2, ID 1 with its 8
        /// payload bytes, then ID 3 with none, 24 bytes in total.
        /// </summary>
        public void WriteData(BinaryWriter writer)
        {
            writer.Write((int)EffectID);

            // An ID with no case writes nothing after it, matching the reader, which reads no
            // payload for such an ID.
            switch (EffectID)
            {
                case EffectsTypes.EFFECT00:
                    m_effect0.WriteEffect(writer);
                    break;
                case EffectsTypes.EFFECT01:
                    m_effect1.WriteEffect(writer);
                    break;
                case EffectsTypes.EFFECT02:
                    m_effect2.WriteEffect(writer);
                    break;
                case EffectsTypes.EFFECT03:
                    m_effect3.WriteEffect(writer);
                    break;
                case EffectsTypes.EFFECT04:
                    m_effect4.WriteEffect(writer);
                    break;
                case EffectsTypes.EFFECT05:
                    m_effect5.WriteEffect(writer);
                    break;
                case EffectsTypes.EFFECT06:
                    m_effect6.WriteEffect(writer);
                    break;
                case EffectsTypes.EFFECT07:
                    m_effect7.WriteEffect(writer);
                    break;
                case EffectsTypes.EFFECT08:
                    m_effect8.WriteEffect(writer);
                    break;
                case EffectsTypes.EFFECT09:
                    m_effect9.WriteEffect(writer);
                    break;
                case EffectsTypes.EFFECT10:
                    m_effect10.WriteEffect(writer);
                    break;
                case EffectsTypes.EFFECT11:
                    m_effect11.WriteEffect(writer);
                    break;
                case EffectsTypes.EFFECT12:
                    m_effect12.WriteEffect(writer);
                    break;
                case EffectsTypes.EFFECT13:
                    m_effect13.WriteEffect(writer);
                    break;
                case EffectsTypes.EFFECT14:
                    m_effect14.WriteEffect(writer);
                    break;
                case EffectsTypes.EFFECT15:
                    m_effect15.WriteEffect(writer);
                    break;
                case EffectsTypes.EFFECT16:
                    m_effect16.WriteEffect(writer);
                    break;
                case EffectsTypes.EFFECT17:
                    m_effect17.WriteEffect(writer);
                    break;
            }
        }


        #region "internal classes"

        /// <summary>
        /// Fixed 28-byte payload: five ints, a byte, an int, then three bytes.
        /// </summary>
        public class EFFECT00
        {
            public int NameIndex { get; set; }
            public int unknownInt2 { get; set; }
            public int unknownInt3 { get; set; }
            public int unknownInt4 { get; set; }
            public int unknownInt5 { get; set; }
            public int unknownInt6 { get; set; }
            public int unknownInt7 { get; set; }
            public byte unknownByte1 { get; set; }
            public byte unknownByte2 { get; set; }
            public byte unknownByte3 { get; set; }
            public byte unknownByte4 { get; set; }

            public EFFECT00() { }

            /// <summary>
            /// The stream order differs from the declaration order, because unknownByte1 sits
            /// between unknownInt5 and unknownInt6; WriteEffect keeps the same order.
            /// </summary>
            public EFFECT00(BinaryReader reader)
            {
                NameIndex = reader.ReadInt32();
                unknownInt2 = reader.ReadInt32();
                unknownInt3 = reader.ReadInt32();
                unknownInt4 = reader.ReadInt32();
                unknownInt5 = reader.ReadInt32();
                unknownByte1 = reader.ReadByte();
                unknownInt6 = reader.ReadInt32();
                unknownByte2 = reader.ReadByte();
                unknownByte3 = reader.ReadByte();
                unknownByte4 = reader.ReadByte();
            }

            public void WriteEffect(BinaryWriter writer)
            {
                writer.Write(NameIndex);
                writer.Write(unknownInt2);
                writer.Write(unknownInt3);
                writer.Write(unknownInt4);
                writer.Write(unknownInt5);
                writer.Write(unknownByte1);
                writer.Write(unknownInt6);
                writer.Write(unknownByte2);
                writer.Write(unknownByte3);
                writer.Write(unknownByte4);
            }
        }

        /// <summary>
        /// Fixed 8-byte payload of two ints.
        /// </summary>
        public class EFFECT01
        {
            public int unknownInt1 { get; set; } = 0;
            public int unknownInt2 { get; set; } = 0;

            public EFFECT01() { }

            public EFFECT01(BinaryReader reader)
            {
                unknownInt1 = reader.ReadInt32();
                unknownInt2 = reader.ReadInt32();
            }

            public void WriteEffect(BinaryWriter writer)
            {
                writer.Write(unknownInt1);
                writer.Write(unknownInt2);
            }
        }

        /// <summary>
        /// Payload is an int count followed by that many complete Effect records, each with its own
        /// ID. EFFECT11 and EFFECT16 also embed this body without an ID of its own.
        /// </summary>
        public class EFFECT02
        {
            public List<Effect> SubEffects { get; set; } = new List<Effect>();

            public EFFECT02() { }

            public EFFECT02(BinaryReader reader)
            {
                // A zero or negative count reads no children.
                int count = reader.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    // Each child reads its own ID and payload and may recurse further, advancing
                    // the shared reader past its whole subtree.
                    SubEffects.Add(new Effect(reader));
                }
            }

            public void WriteEffect(BinaryWriter writer)
            {
                // The count comes from the list at write time, so adding or removing children
                // keeps the prefix consistent with what follows.
                writer.Write(SubEffects.Count);
                foreach (var effect in SubEffects)
                {
                    effect.WriteData(writer);
                }
            }
        }

        /// <summary>
        /// Carries no payload, so a record of this type is only its 4-byte ID; EFFECT04, 05, 06,
        /// 08, 09, 13 and 14 have the same empty layout.
        /// </summary>
        public class EFFECT03
        {
            public EFFECT03() { }

            public EFFECT03(BinaryReader reader) { }

            public void WriteEffect(BinaryWriter writer) { }
        }

        public class EFFECT04
        {
            public EFFECT04() { }

            public EFFECT04(BinaryReader reader) { }

            public void WriteEffect(BinaryWriter writer) { }

        }

        public class EFFECT05
        {
            public EFFECT05() { }

            public EFFECT05(BinaryReader reader) { }

            public void WriteEffect(BinaryWriter writer) { }
        }

        public class EFFECT06
        {
            public EFFECT06() { }

            public EFFECT06(BinaryReader reader) { }

            public void WriteEffect(BinaryWriter writer) { }
        }

        /// <summary>
        /// Fixed 18-byte payload of nine byte pairs with no count prefix.
        /// </summary>
        public class EFFECT07
        {
            public List<KeyValuePair<byte, byte>> UnknownPairs = new List<KeyValuePair<byte, byte>>();

            public EFFECT07() { }

            public EFFECT07(BinaryReader reader)
            {
                // Nine is fixed by the layout and is not stored in the stream.
                for (int i = 0; i < 9; i++)
                {
                    UnknownPairs.Add(new KeyValuePair<byte, byte>(reader.ReadByte(), reader.ReadByte()));
                }
            }

            /// <summary>
            /// Writes every pair in the list without a count, so the list must hold exactly nine
            /// pairs for the output to read back with the same length.
            /// </summary>
            public void WriteEffect(BinaryWriter writer)
            {
                foreach (var pair in UnknownPairs)
                {
                    writer.Write(pair.Key);
                    writer.Write(pair.Value);
                }
            }
        }

        public class EFFECT08
        {
            public EFFECT08() { }

            public EFFECT08(BinaryReader reader) { }

            public void WriteEffect(BinaryWriter writer) { }
        }

        public class EFFECT09
        {
            public EFFECT09() { }

            public EFFECT09(BinaryReader reader) { }

            public void WriteEffect(BinaryWriter writer) { }
        }

        /// <summary>
        /// Payload is a counted list of child Effect records followed by two ints and a byte, 9
        /// bytes after the children.
        /// </summary>
        public class EFFECT10
        {
            public List<Effect> SubEffects { get; set; } = new List<Effect>();
            public int unknownInt1 { get; set; }
            public int unknownInt2 { get; set; }
            public byte unknownByte1 { get; set; }

            public EFFECT10() { }

            public EFFECT10(BinaryReader reader)
            {
                int count = reader.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    SubEffects.Add(new Effect(reader));
                }

                // These trailing fields come after all children, so they can only be read once the
                // whole nested list has been consumed.
                unknownInt1 = reader.ReadInt32();
                unknownInt2 = reader.ReadInt32();
                unknownByte1 = reader.ReadByte();
            }

            public void WriteEffect(BinaryWriter writer)
            {
                writer.Write(SubEffects.Count);
                foreach (var effect in SubEffects)
                {
                    effect.WriteData(writer);
                }

                writer.Write(unknownInt1);
                writer.Write(unknownInt2);
                writer.Write(unknownByte1);
            }
        }

        /// <summary>
        /// Payload is an int count of entries, each an int key followed by an EFFECT02 body without
        /// its own ID, that is, a count and then child records.
        /// </summary>
        public class EFFECT11
        {
            public List<KeyValuePair<int, EFFECT02>> EffectsCollection = new List<KeyValuePair<int, EFFECT02>>();

            public EFFECT11() { }

            public EFFECT11(BinaryReader reader)
            {
                int collectionCount = reader.ReadInt32();
                for (int i = 0; i < collectionCount; i++)
                {
                    // C# evaluates constructor arguments left to right, so the key is read before
                    // the EFFECT02 body, matching the write order.
                    EffectsCollection.Add(
                        new KeyValuePair<int, EFFECT02>(
                            reader.ReadInt32(),
                            new EFFECT02(reader)
                        ));
                }
            }

            public void WriteEffect(BinaryWriter writer)
            {
                writer.Write(EffectsCollection.Count);
                foreach (var subCollection in EffectsCollection)
                {
                    writer.Write(subCollection.Key);
                    subCollection.Value.WriteEffect(writer);
                }
            }
        }

        /// <summary>
        /// Payload layout: a byte, an 8-byte long, an int, a counted list of child Effect records,
        /// then an EFFECT11 body inline without an ID.
        /// </summary>
        public class EFFECT12
        {
            public byte unknownByte1 { get; set; } = 0;
            public int unknownInt1 { get; set; }
            public long unknownLong1 { get; set; } = 0;
            public EFFECT11 SubSubEffects { get; set; } = null;
            public List<Effect> SubEffects { get; set; } = new List<Effect>();

            public EFFECT12() { }

            public EFFECT12(BinaryReader reader)
            {
                // The long is read before the int, the reverse of the property declarations;
                // WriteEffect keeps this stream order.
                unknownByte1 = reader.ReadByte();
                unknownLong1 = reader.ReadInt64();
                unknownInt1 = reader.ReadInt32();

                int subCollectionCount = reader.ReadInt32();
                for (int i = 0; i < subCollectionCount; i++)
                {
                    SubEffects.Add(new Effect(reader));
                }

                // Always created when reading, even if its count is zero, because its count field
                // is always present in the stream.
                SubSubEffects = new EFFECT11(reader);
            }

            public void WriteEffect(BinaryWriter writer)
            {
                writer.Write(unknownByte1);
                writer.Write(unknownLong1);
                writer.Write(unknownInt1);

                writer.Write(SubEffects.Count);
                foreach (var effect in SubEffects)
                {
                    effect.WriteData(writer);
                }

                // SubSubEffects is null after the parameterless constructor, so it must be
                // assigned before writing.
                SubSubEffects.WriteEffect(writer);
            }
        }

        public class EFFECT13
        {
            public EFFECT13() { }

            public EFFECT13(BinaryReader reader) { }

            public void WriteEffect(BinaryWriter writer) { }
        }

        public class EFFECT14
        {
            public EFFECT14() { }

            public EFFECT14(BinaryReader reader) { }

            public void WriteEffect(BinaryWriter writer) { }
        }

        /// <summary>
        /// Fixed 24-byte payload of three longs.
        /// </summary>
        public class EFFECT15
        {
            public long unknownLong1 { get; set; } = 0;
            public long unknownLong2 { get; set; } = 0;
            public long unknownLong3 { get; set; } = 0;

            public EFFECT15() { }

            public EFFECT15(BinaryReader reader)
            {
                unknownLong1 = reader.ReadInt64();
                unknownLong2 = reader.ReadInt64();
                unknownLong3 = reader.ReadInt64();
            }

            public void WriteEffect(BinaryWriter writer)
            {
                writer.Write(unknownLong1);
                writer.Write(unknownLong2);
                writer.Write(unknownLong3);
            }
        }


        /// <summary>
        /// Same layout and code as EFFECT11: a counted list of int keys, each followed by an
        /// EFFECT02 body.
        /// </summary>
        public class EFFECT16
        {
            public List<KeyValuePair<int, EFFECT02>> EffectsCollection = new List<KeyValuePair<int, EFFECT02>>();

            public EFFECT16() { }

            public EFFECT16(BinaryReader reader)
            {
                int collectionCount = reader.ReadInt32();
                for (int i = 0; i < collectionCount; i++)
                {
                    EffectsCollection.Add(
                        new KeyValuePair<int, EFFECT02>(
                            reader.ReadInt32(),
                            new EFFECT02(reader)
                        ));
                }
            }

            public void WriteEffect(BinaryWriter writer)
            {
                writer.Write(EffectsCollection.Count);
                foreach (var subCollection in EffectsCollection)
                {
                    writer.Write(subCollection.Key);
                    subCollection.Value.WriteEffect(writer);
                }
            }
        }

        /// <summary>
        /// Members take the implicit values 0 to 17 in declaration order, and these are the IDs
        /// stored in the stream, so inserting or reordering members changes how files are read.
        /// </summary>
        public enum EffectsTypes
        {
            EFFECT00,
            EFFECT01,
            EFFECT02,
            EFFECT03,
            EFFECT04,
            EFFECT05,
            EFFECT06,
            EFFECT07,
            EFFECT08,
            EFFECT09,
            EFFECT10,
            EFFECT11,
            EFFECT12,
            EFFECT13,
            EFFECT14,
            EFFECT15,
            EFFECT16,
            EFFECT17,
        }

        /// <summary>
        /// Payload is an int followed by a counted list of child Effect records, with the int
        /// before the count.
        /// </summary>
        public class EFFECT17
        {
            public int unknownInt1 { get; set; } = 0;
            public List<Effect> SubEffects { get; set; } = new List<Effect>();

            public EFFECT17() { }

            public EFFECT17(BinaryReader reader)
            {
                unknownInt1 = reader.ReadInt32();
                int subCollectionCount = reader.ReadInt32();
                for (int i = 0; i < subCollectionCount; i++)
                {
                    SubEffects.Add(new Effect(reader));
                }
            }

            public void WriteEffect(BinaryWriter writer)
            {
                writer.Write(unknownInt1);
                writer.Write(SubEffects.Count);
                foreach (var effect in SubEffects)
                {
                    effect.WriteData(writer);
                }
            }
        }

        #endregion
    }
}
