/*
 * Parses and writes one item tile record as a flat little-endian binary sequence. The record holds
 * a fixed header of scalars and flags, two image offset blocks, two property lists, stack aliases,
 * appearances, sitting data, a radar color, four texture blocks and trailing effects. LoadData and
 * Save walk the fields in the same order and hand nested blocks to ImageOffsets, Appearance,
 * SittingData, TextureData and Effect, which use the shared reader or writer. A field added to one
 * path must be added at the same position in the other. Layer and AnimationID are filled only as a
 * side effect of reading the primary property list, and the path properties build fixed archive
 * paths from TileID.
 */
using Zalvazo.Package.ClientsCommons.Enums;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace Zalvazo.Package.ClientsCommons
{
    /// <summary>
    /// Class for managing Reading/Writing Clients TileData format.
    /// </summary>
    public class TileData
    {
        /// <summary>
        /// Data version.
        /// </summary>
        public UInt16 Version { get; set; }

        /// <summary>
        /// Index of the Text for the item.
        /// </summary>
        public UInt32 NameIndex { get; set; }

        /// <summary>
        /// Tile ID for this TileData.
        /// </summary>
        public UInt32 TileID { get; set; }

        /// <summary>
        /// Unknow Boolean Value.
        /// </summary>
        public Boolean UnknowBool1 { get; set; }

        /// <summary>
        /// Unknow Boolean Value.
        /// </summary>
        public Boolean UnknowBool2 { get; set; }

        /// <summary>
        /// Unknow Float Value.
        /// </summary>
        public float UnknowFloat1 { get; set; }

        /// <summary>
        /// Unknow Float Value.
        /// </summary>
        public float UnknowFloat2 { get; set; }

        /// <summary>
        /// Unknow Integer Value that is always 0.
        /// </summary>
        public Int32 FixedZero { get; set; }

        /// <summary>
        /// Unknow Integer Value.
        /// </summary>
        public int UnknownColor1 { get; set; }

        /// <summary>
        /// Unknow Float Value.
        /// </summary>
        public float UnknowFloat3 { get; set; }

        /// <summary>
        /// Body ID.
        /// </summary>
        public int MobileBodyID { get; set; }

        /// <summary>
        /// Unknow Byte.
        /// </summary>
        public byte UnknownByte1 { get; set; }

        /// <summary>
        /// Unknow Float Value.
        /// </summary>
        public float UnknowFloat4 { get; set; }

        /// <summary>
        /// Unknown int1.
        /// </summary>
        public int UnknownInt1 { get; set; }

        /// <summary>
        /// Light1.
        /// </summary>
        public float Light1 { get; set; }

        /// <summary>
        /// Light2.
        /// </summary>
        public float Light2 { get; set; }

        /// <summary>
        /// Unknown Int2.
        /// </summary>
        public UInt32 UnknownInt2 { get; set; }

        /// <summary>
        /// Contains part of the tile flags
        /// </summary>
        public TileFlag FlagsPartial { get; set; }

        /// <summary>
        /// Contains all the Tile Flags.
        /// </summary>
        public TileFlag FlagsFull { get; set; }

        /// <summary>
        /// Facing.
        /// </summary>
        public Int32 Facing { get; set; }

        /// <summary>
        /// Image Offsets for KR client version.
        /// </summary>
        public ImageOffsets KRImage { get; set; }

        /// <summary>
        /// Image Offsets for CC client version.
        /// </summary>
        public ImageOffsets CCImage { get; set; }

        /// <summary>
        /// Returns the KR Item file name
        /// </summary>
        public String KRImageFileName
        {
            get
            {
                // Pads the ID to eight digits, so TileID 1234 gives build/worldart/00001234.dds.
                return string.Format("build/worldart/{0:00000000}.dds", TileID);
            }
        }

        /// <summary>
        /// Returns the EC Item file name
        /// </summary>
        public String ECImageFileName
        {
            get
            {
                // Uses the same eight-digit naming as KRImageFileName, under the tileartlegacy
                // folder.
                return string.Format("build/tileartlegacy/{0:00000000}.dds", TileID);
            }
        }

        /// <summary>
        /// Returns the CCItem file name
        /// </summary>
        public String CCImageFileName
        {
            get
            {
                // Adds 16384 to the ID before padding, so TileID 1234 gives
                // build/artlegacymul/00017618.tga.
                return string.Format("build/artlegacymul/{0}.tga", string.Format("{0:00000000}", TileID + 16384));
            }
        }

        /// <summary>
        /// Returns the TileData file name
        /// </summary>
        public String FileName
        {
            get
            {
                // Path of the tile record itself; TileID 1234 gives build/tileart/00001234.bin.
                return string.Format("build/tileart/{0:00000000}.bin", TileID);
            }
        }

        /// <summary>
        /// List of properties.
        /// </summary>
        public List<KeyValuePair<TileArtProperties, int>> Properties1 { get; set; } = new List<KeyValuePair<TileArtProperties, int>>();

        /// <summary>
        /// Extended Tile Properties List.
        /// </summary>
        public List<KeyValuePair<SecondaryTileArtProperties, int>> Properties2 { get; set; } = new List<KeyValuePair<SecondaryTileArtProperties, int>>();

        /// <summary>
        /// List of Stack Aliases.
        /// </summary>
        public List<KeyValuePair<int, int>> StackAliases = new List<KeyValuePair<int, int>>();

        /// <summary>
        /// List of Appearances for current item.
        /// </summary>
        public List<Appearance> Appearances { get; set; } = new List<Appearance>();

        /// <summary>
        /// Sitting Data if item is a chair.
        /// </summary>
        public SittingData Sitting { get; set; }

        /// <summary>
        /// Radar Color of the item.
        /// </summary>
        public Color RadarColor { get; set; }

        /// <summary>
        /// Item World Art Texture (.dds).
        /// </summary>
        public TextureData WorldArtTexture { get; set; }

        /// <summary>
        /// Item Tile Art Texture Legacy (.dds).
        /// </summary>
        public TextureData TileArtTexture { get; set; }

        /// <summary>
        /// Item Tile Art Texture Legacy (.dds).
        /// </summary>
        public TextureData TileArtKRTexture { get; set; }

        /// <summary>
        /// Item Light Texture (.dds).
        /// </summary>
        public TextureData LightTexture { get; set; }

        /// <summary>
        /// List of Effects.
        /// </summary>
        public List<Effect> Effects { get; set; } = new List<Effect>();

        /// <summary>
        /// Animation ID.
        /// </summary>
        public int AnimationID { get; private set; }

        /// <summary>
        /// The equipment layer that this Tile uses, if applicable.
        /// </summary>
        public int Layer { get; private set; }

        /// <summary>
        /// TileData Constructor.
        /// </summary>
        public TileData()
        {

        }

        /// <summary>
        /// Loads Tile Data from a given file name
        /// </summary>
        /// <param name="fileName">File to load from</param>
        public TileData(String fileName) : this(File.ReadAllBytes(fileName))
        {

        }

        /// <summary>
        /// Loads Tile Data from a given file data
        /// </summary>
        /// <param name="data">File data to load from</param>
        public TileData(byte[] data)
        {
            // The whole buffer is parsed at once. A truncated buffer makes a BinaryReader call
            // throw EndOfStreamException partway, and the fields read before that point stay set.
            LoadData(data);
        }

        /// <summary>
        /// Save Tile Data to a file in a destination
        /// </summary>
        /// <param name="fileName">File to save to</param>
        public void Save(String fileName)
        {
            // Any exception raised here becomes the same invalid-name message. That includes the
            // one thrown just below and any that Path.GetFileName raises for characters invalid in
            // a path.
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

            // FileMode.Create truncates an existing file. KRImage, CCImage, Sitting and the four
            // textures are dereferenced without checks, so an instance built with the empty
            // constructor needs them assigned first, as LoadData does.
            using (FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
            {
                using (BinaryWriter writer = new BinaryWriter(stream))
                {
                    // Write Version
                    writer.Write(Version);

                    // Write NameIndex
                    writer.Write(NameIndex);

                    // Write Tile ID
                    writer.Write(TileID);

                    // Write bool 1
                    writer.Write(UnknowBool1);

                    // Write bool 2
                    writer.Write(UnknowBool2);

                    // Write Float 1
                    writer.Write(UnknowFloat1);

                    // Write Float 2
                    writer.Write(UnknowFloat2);

                    // Write Fixed Zero
                    writer.Write(FixedZero);

                    // Write Color 1
                    writer.Write(UnknownColor1);

                    // Write Float 3
                    writer.Write(UnknowFloat3);

                    // Write MobileBodyID
                    writer.Write(MobileBodyID);

                    // Write byte 1
                    writer.Write(UnknownByte1);

                    // Write Float 4
                    writer.Write(UnknowFloat4);

                    // Write Int 1
                    writer.Write(UnknownInt1);

                    // Write Light1
                    writer.Write(Light1);

                    // Write Light2
                    writer.Write(Light2);

                    // Write Unknown Int2
                    writer.Write(UnknownInt2);

                    // Write Flags
                    WriteFlags(writer);

                    // Write Facing Info
                    writer.Write(Facing);

                    //Write Image Offsets
                    KRImage.WriteData(writer);

                    //Write Image Offsets
                    CCImage.WriteData(writer);

                    // Write Properties
                    WriteProperties(writer);

                    // Write StacksAliases
                    WriteStacksAliases(writer);

                    // Write Appearances
                    WriteAppearances(writer);

                    // Write Sitting
                    Sitting.WriteSittingData(writer);

                    // Write Radar Color
                    WriteRadarColor(writer);

                    // Write World Art Texture
                    WorldArtTexture.WriteData(writer);

                    // Write Tile Art Texture
                    TileArtTexture.WriteData(writer);

                    // Write Tile Art KR Texture
                    TileArtKRTexture.WriteData(writer);

                    // Write Tile Art Light Texture
                    LightTexture.WriteData(writer);

                    // Write Effects
                    WriteEffectsData(writer);
                }
            }
        }

        private void LoadData(byte[] data)
        {
            using (MemoryStream stream = new MemoryStream(data))
            {
                using (BinaryReader reader = new BinaryReader(stream))
                {
                    // Read Version
                    Version = reader.ReadUInt16();

                    // Read NameIndex
                    NameIndex = reader.ReadUInt32();

                    // Read Tile ID
                    TileID = reader.ReadUInt32();

                    // Read bool 1
                    UnknowBool1 = Convert.ToBoolean(reader.ReadByte());

                    // Read bool 2
                    UnknowBool2 = Convert.ToBoolean(reader.ReadByte());

                    // Read Float 1
                    UnknowFloat1 = reader.ReadSingle();

                    // Read Float 2
                    UnknowFloat2 = reader.ReadSingle();

                    // Read Fixed Zero
                    FixedZero = reader.ReadInt32();

                    // Read Color 1
                    UnknownColor1 = reader.ReadInt32();
                    // When the stored value equals the tile ID, it is replaced with opaque white's
                    // ARGB value (-1). A later Save then writes -1 instead of the value that was
                    // read.
                    if (UnknownColor1 == TileID)
                    {
                        UnknownColor1 = Color.White.ToArgb();
                    }

                    // Read Float 3
                    UnknowFloat3 = reader.ReadSingle();

                    // Read MobileBodyID
                    MobileBodyID = reader.ReadInt32();

                    // Read byte 1
                    UnknownByte1 = reader.ReadByte();

                    // Read Float 4
                    UnknowFloat4 = reader.ReadSingle();

                    // Read Int 1
                    UnknownInt1 = reader.ReadInt32();

                    // Read Light1
                    Light1 = reader.ReadSingle();

                    // Read Light2
                    Light2 = reader.ReadSingle();

                    // Read Unknown Int2
                    UnknownInt2 = reader.ReadUInt32();

                    // Read Flags
                    ReadFlags(reader);

                    // Read Facing
                    Facing = reader.ReadInt32();

                    // Read Image Offsets
                    KRImage = new ImageOffsets(reader);

                    // Read Image Offsets
                    CCImage = new ImageOffsets(reader);

                    // Read Properties
                    ReadProperties(reader);

                    // Read StacksAliases
                    ReadStacksAliases(reader);

                    // Read Appearances
                    ReadAppearances(reader);

                    // Read Sitting
                    Sitting = new SittingData(reader);

                    // Read Radar Color
                    ReadRadarColor(reader);

                    // Read World Art Texture
                    WorldArtTexture = new TextureData(reader);

                    // Read Tile Art Texture
                    TileArtTexture = new TextureData(reader);

                    // Read Tile Art KR Texture
                    TileArtKRTexture = new TextureData(reader);

                    // Read Tile Art Light Texture
                    LightTexture = new TextureData(reader);

                    // Read Effects
                    ReadEffectData(reader);
                    // ReadEffectData consumes a leading byte and at most one effect, and all bytes
                    // after that are read as further effects until the stream ends. Save writes
                    // the effect count in that byte: three effects are saved as byte 3 plus three
                    // effects and read back as one effect there and two here. Zero effects become
                    // a lone zero byte.
                    while (stream.Position < stream.Length)
                    {
                        Effects.Add(new Effect(reader));
                    }
                }
            }
        }

        /// <summary>
        /// Reads two 64-bit flag words, the partial one first and then the full one. Enum.Parse on
        /// the decimal text accepts any numeric value, so bit combinations with no named member are
        /// kept as numbers.
        /// </summary>
        private void ReadFlags(BinaryReader reader)
        {
            //Read Flags
            FlagsPartial = (TileFlag)Enum.Parse(typeof(TileFlag), (reader.ReadInt64()).ToString());
            FlagsFull = (TileFlag)Enum.Parse(typeof(TileFlag), (reader.ReadInt64()).ToString());
        }

        /// <summary>
        /// Writes both flag words as 64-bit values in the order ReadFlags expects.
        /// </summary>
        private void WriteFlags(BinaryWriter writer)
        {
            //Write Flags
            writer.Write((long)FlagsPartial);
            writer.Write((long)FlagsFull);
        }

        /// <summary>
        /// Reads two lists, each prefixed by a one-byte count, whose entries are a one-byte key
        /// followed by a 32-bit value. Layer and AnimationID are captured from the primary list
        /// during the read. If a key appears more than once the last value wins, and if it is
        /// absent the property stays 0.
        /// </summary>
        private void ReadProperties(BinaryReader reader)
        {
            var propertyCount = reader.ReadByte();
            for (var i = 0; i < propertyCount; i++)
            {
                var propType = (TileArtProperties)reader.ReadByte();
                var propValue = reader.ReadInt32();

                Properties1.Add(new KeyValuePair<TileArtProperties, int>(propType, propValue));

                if (propType == TileArtProperties.Layer)
                {
                    Layer = propValue;
                }

                if (propType == TileArtProperties.Animation)
                {
                    AnimationID = propValue;
                }
            }

            propertyCount = reader.ReadByte();
            for (var i = 0; i < propertyCount; i++)
            {
                // C# evaluates arguments left to right, so the key byte is consumed before the
                // 32-bit value.
                Properties2.Add(new KeyValuePair<SecondaryTileArtProperties, int>((SecondaryTileArtProperties)reader.ReadByte(), reader.ReadInt32()));
            }
        }

        /// <summary>
        /// Each count is cast to one byte to match ReadProperties, so the file can describe at most
        /// 255 entries per list. Layer and AnimationID are not written separately and come back
        /// only through Properties1.
        /// </summary>
        private void WriteProperties(BinaryWriter writer)
        {
            writer.Write((byte)Properties1.Count);
            for (var i = 0; i < Properties1.Count; i++)
            {
                writer.Write((byte)Properties1[i].Key);
                writer.Write(Properties1[i].Value);
            }

            writer.Write((byte)Properties2.Count);
            for (var i = 0; i < Properties2.Count; i++)
            {
                writer.Write((byte)Properties2[i].Key);
                writer.Write(Properties2[i].Value);
            }
        }

        /// <summary>
        /// The count is a 32-bit unsigned value, and each alias is two 32-bit integers, key then
        /// value, again relying on left-to-right argument order.
        /// </summary>
        private void ReadStacksAliases(BinaryReader reader)
        {
            uint count = reader.ReadUInt32();
            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    StackAliases.Add(new KeyValuePair<int, int>(reader.ReadInt32(), reader.ReadInt32()));
                }
            }
        }

        /// <summary>
        /// Writes the stack-alias block that ReadStacksAliases parses. It must stay between the
        /// properties and the appearances in Save.
        /// </summary>
        private void WriteStacksAliases(BinaryWriter writer)
        {
            writer.Write((uint)StackAliases.Count);
            if (StackAliases.Count > 0)
            {
                for (var i = 0; i < StackAliases.Count; i++)
                {
                    writer.Write(StackAliases[i].Key);
                    writer.Write(StackAliases[i].Value);
                }
            }
        }

        /// <summary>
        /// Each Appearance reads its own variable-length block from the shared reader, so the count
        /// must match the entries exactly or every later field shifts.
        /// </summary>
        private void ReadAppearances(BinaryReader reader)
        {
            uint appearanceCount = reader.ReadUInt32();
            if (appearanceCount > 0)
            {
                for (int i = 0; i < appearanceCount; i++)
                {
                    Appearances.Add(new Appearance(reader));
                }
            }
        }

        /// <summary>
        /// Mirrors ReadAppearances: a 32-bit count followed by each appearance's own serialization.
        /// </summary>
        private void WriteAppearances(BinaryWriter writer)
        {
            writer.Write((uint)Appearances.Count);
            if (Appearances.Count > 0)
            {
                foreach (var appearance in Appearances)
                {
                    appearance.WriteData(writer);
                }
            }
        }

        /// <summary>
        /// The bytes are stored in R, G, B, A order, while Color.FromArgb takes alpha first.
        /// WriteRadarColor keeps the stored order.
        /// </summary>
        private void ReadRadarColor(BinaryReader reader)
        {
            int R = reader.ReadByte();
            int G = reader.ReadByte();
            int B = reader.ReadByte();
            int A = reader.ReadByte();

            RadarColor = Color.FromArgb(A, R, G, B);
        }

        private void WriteRadarColor(BinaryWriter writer)
        {
            writer.Write(RadarColor.R);
            writer.Write(RadarColor.G);
            writer.Write(RadarColor.B);
            writer.Write(RadarColor.A);
        }

        /// <summary>
        /// The leading byte acts only as a presence flag here. Any non-zero value reads exactly one
        /// effect, and the loop in LoadData picks up the rest.
        /// </summary>
        private void ReadEffectData(BinaryReader reader)
        {
            if (reader.ReadByte() > 0)
            {
                Effects.Add(new Effect(reader));
            }
        }

        /// <summary>
        /// Writes the effect count as one byte, which ReadEffectData reads back as a non-zero flag.
        /// Counts above 255 wrap in the cast.
        /// </summary>
        private void WriteEffectsData(BinaryWriter writer)
        {
            writer.Write((byte)Effects.Count);
            if (Effects.Count > 0)
            {
                foreach (Effect effect in Effects)
                {
                    effect.WriteData(writer);
                }
            }
        }
    }

}
