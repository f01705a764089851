/*
 * Parses an animation frame file made of a fixed header, whose first bytes are checked, followed
 * by a palette and a frame table at absolute offsets stored in that header. LoadData reads the
 * header, then seeks to ColorsAddress for the colors and to FramesAddress for the frames. Each
 * Frame receives this instance while it reads, and ActionID is taken from the first frame
 * afterward. GetSpriteSheet splits the frames into five equal direction groups by FrameIndex and
 * draws each one centered on a canvas of the animation's Width and Height.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Zalvazo.Package.ClientsCommons;
using Zalvazo.Package.ClientsCommons.Enums;
using Zalvazo.Package.CCFiles.Commons;
using Zalvazo.Package.Imaging;

namespace Zalvazo.Package.CCFiles
{
    /// <summary>
    /// Class for managing Reading/Writing CC.
    /// </summary>
    public class Animation
    {
        /// <summary>
        /// File identifier, 4 uint8 containing AMOF.
        /// </summary>
        public byte[] Header { get; set; }

        /// <summary>
        /// File version.
        /// </summary>
        public UInt32 Version { get; set; }

        /// <summary>
        /// Data lenght in bytes.
        /// </summary>
        public UInt32 DataLenght { get; set; }

        /// <summary>
        /// Animation ID.
        /// </summary>
        public UInt32 ID { get; set; }

        /// <summary>
        /// Action ID.
        /// </summary>
        public UInt32 ActionID { get; set; }

        /// <summary>
        /// Top left corner of the frame's hit-rectangle, X offset.
        /// </summary>
        public Int16 TopLeftCornerX { get; set; }

        /// <summary>
        /// Top left corner of the frame's hit-rectangle, Y offset.
        /// </summary>
        public Int16 TopLeftCornerY { get; set; }

        /// <summary>
        /// Bottom right corner of the frame's hit-rectangle, X offset.
        /// </summary>
        public Int16 BottomRightCornerX { get; set; }

        /// <summary>
        /// Bottom right corner of the frame's hit-rectangle, Y offset.
        /// </summary>
        public Int16 BottomRightCornerY { get; set; }

        /// <summary>
        /// Colors in the Palette.
        /// </summary>
        public List<ColorData> Colors { get; set; } = new List<ColorData>();

        /// <summary>
        /// List of Animations Frames.
        /// </summary>
        public List<Frame> Frames { get; set; } = new List<Frame>();

        /// <summary>
        /// Offset.
        /// </summary>
        internal uint FramesAddress { get; set; }

        /// <summary>
        /// FrameCount.
        /// </summary>
        internal UInt32 FramesCount { get; set; }

        /// <summary>
        /// Gets the width of each Anim frame.
        /// </summary>
        public short Width { get; internal set; }

        /// <summary>
        /// Gets the height of each Anim frame.
        /// </summary>
        public short Height { get; internal set; }

        /// <summary>
        /// Gets the Centerbody X.
        /// </summary>
        public short CenterX => (short)(Width - BottomRightCornerX);

        /// <summary>
        /// Gets the Centerbody Y.
        /// </summary>
        public short CenterY => (short)(-BottomRightCornerY);

        /// <summary>
        /// Returns the Animation file name.
        /// </summary>
        public string FileName => string.Format("build/animationframe/{0}/{1}.bin", $"{ID:000000}", $"{ActionID:00}");

        /// <summary>
        /// Gets the number of frames per direction.
        /// </summary>
        public int FramesPerDirection => (int) FramesCount / 5;

        /// <summary>
        /// Colors address offset.
        /// </summary>
        private uint ColorsAddress { get; set; }

        /// <summary>
        /// Colors used in each frame.
        /// </summary>
        private uint ColorsCount { get; set; }

        /// <summary>
        /// Anim Constructor.
        /// </summary>
        public Animation()
        {
        }

        /// <summary>
        /// Loads Animation Data from a given file name
        /// </summary>
        /// <param name="fileName">File to load from</param>
        public Animation(String fileName) : this(File.ReadAllBytes(fileName))
        {
        }

        /// <summary>
        /// Loads Animation Data from a given file data
        /// </summary>
        /// <param name="data">File data to load from</param>
        public Animation(byte[] data)
        {
            LoadData(data);
        }

        /// <summary>
        /// Save CC to a file in a destination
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

            using (FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
            {
                using (var writer = new BinaryWriter(stream))
                {
                    // The header takes 40 bytes, so the palette follows it and the frames follow
                    // the palette's 4-byte colors.
                    ColorsCount = (uint)Colors.Count;
                    ColorsAddress = 40;
                    FramesCount = (uint)Frames.Count;
                    FramesAddress = ColorsAddress + ColorsCount * 4;

                    writer.Write(Header);
                    writer.Write(Version);
                    writer.Write(DataLenght);
                    writer.Write(ID);
                    writer.Write(TopLeftCornerX);
                    writer.Write(TopLeftCornerY);
                    writer.Write(BottomRightCornerX);
                    writer.Write(BottomRightCornerY);
                    writer.Write(ColorsCount);
                    writer.Write(ColorsAddress);
                    writer.Write(FramesCount);
                    writer.Write(FramesAddress);
                    Colors.ForEach(c => c.WriteRGBAData(writer));
                    Frames.ForEach(f => f.WriteFrame(writer, this));
                }
            }
        }

        /// <summary>
        /// Generates a spritesheet from the current ANIM.
        /// </summary>
        /// <param name="dir">Direction.</param>
        /// <returns>List of Bitmap frames.</returns>
        public List<Bitmap> GetSpriteSheet(AnimationDirection dir)
        {
            var bitmaps = new List<Bitmap>();
            // FramesPerDirection splits FramesCount into five groups. With 50 frames it is 10, so
            // direction value 2 selects FrameIndex 20 through 29. Frames are matched by
            // FrameIndex, not by list position.
            var firstFrame = (int) dir * FramesPerDirection;
            var frameData = Frames.Where(f => f.FrameIndex >= firstFrame && f.FrameIndex < firstFrame + FramesPerDirection).ToList();
            foreach (var frame in frameData)
            {
                // Empty frames are skipped, so the returned list can be shorter than
                // FramesPerDirection.
                if (frame.Width <= 0 || frame.Height <= 0)
                {
                    continue;
                }

                // Centers the frame on the shared canvas: Width 100 with a 60-pixel frame gives an
                // offset of 20. A frame larger than the canvas gets a negative offset and is
                // clipped.
                var sw = (Width - frame.Width) / 2;
                var sh = (Height - frame.Height) / 2;
                using (var b = new Bitmap(Width, Height))
                {
                    using (var g = Graphics.FromImage(b))
                    {
                        g.Clear(Color.Transparent);
                        g.DrawImage(frame.Image, sw, sh);
                        // The clone outlives the using block that disposes b, and callers own the
                        // returned bitmaps and must dispose them.
                        bitmaps.Add((Bitmap)b.Clone());
                    }
                }
            }

            return bitmaps;
        }

        private void LoadData(byte[] data)
        {
            using (var stream = new MemoryStream(data))
            {
                using (var reader = new BinaryReader(stream))
                {
                    // On a bad signature, Header is set but every other field keeps its default
                    // and both lists stay empty.
                    if (!ReadHeader(reader))
                    {
                        return;
                    }

                    ReadColors(reader);
                    ReadFrames(reader);
                }
            }
        }

        private bool ReadHeader(BinaryReader reader)
        {
            // Only the first three of the four header bytes are compared against fixed values.
            Header = reader.ReadBytes(4);
            if (Header[0] != 65 ||
                Header[1] != 77 ||
                Header[2] != 79)
            {
                return false;
            }

            // The remaining header fields are read strictly in this order. ColorsAddress and
            // FramesAddress are absolute offsets from the start of the buffer.
            Version = reader.ReadUInt32();
            DataLenght = reader.ReadUInt32();
            ID = reader.ReadUInt32();
            TopLeftCornerX = reader.ReadInt16();
            TopLeftCornerY = reader.ReadInt16();
            BottomRightCornerX = reader.ReadInt16();
            BottomRightCornerY = reader.ReadInt16();
            ColorsCount = reader.ReadUInt32();
            ColorsAddress = reader.ReadUInt32();
            FramesCount = reader.ReadUInt32();
            FramesAddress = reader.ReadUInt32();
            return true;
        }

        private void ReadColors(BinaryReader reader)
        {
            // Seeks to an absolute offset, so the palette can sit anywhere in the buffer.
            reader.BaseStream.Seek(ColorsAddress, SeekOrigin.Begin);
            for (int i = 0; i < ColorsCount; i++)
            {
                Colors.Add(new ColorData(reader));
            }
        }

        private void ReadFrames(BinaryReader reader)
        {
            reader.BaseStream.Seek(FramesAddress, SeekOrigin.Begin);
            // Stops once FramesCount frames are read, and each Frame advances the shared reader
            // itself.
            while (Frames.Count < FramesCount)
            {
                Frames.Add(new Frame(reader, this));
            }

            if (Frames.Count <= 0)
            {
                return;
            }

            // ActionID comes from the first frame's ID; with no frames it stays 0.
            ActionID = Frames[0].ID;
        }
    }
}
