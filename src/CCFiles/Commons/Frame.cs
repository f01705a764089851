/*
 * Reads and writes one animation frame record: a 16-bit ID, a 16-bit FrameIndex, a 16-bit width
 * and a 16-bit height, then width×height bytes, row by row, each an index into the animation's
 * palette. A frame whose width or height is 0 or less has no pixel bytes and no Image. A palette
 * color that ColorData.IsTransparent() accepts is drawn with alpha 0, keeping its RGB so that
 * WriteFrame maps the pixel back to the same index with ColorData.CompareTo. While reading, the
 * animation's Width and Height grow to the largest frame.
 */
using System;
using System.Drawing;
using System.IO;
using Zalvazo.Package.ClientsCommons;
using Zalvazo.Package.Imaging;

namespace Zalvazo.Package.CCFiles.Commons
{
    /// <summary>
    /// Class for managing Reading/Writing one Animation Frame.
    /// </summary>
    public class Frame
    {
        /// <summary>
        /// Frame ID.
        /// </summary>
        public UInt16 ID { get; set; }

        /// <summary>
        /// Index of the frame in the animation; five equal groups of it make the directions.
        /// </summary>
        public UInt16 FrameIndex { get; set; }

        /// <summary>
        /// Frame width.
        /// </summary>
        public Int16 Width { get; set; }

        /// <summary>
        /// Frame height.
        /// </summary>
        public Int16 Height { get; set; }

        /// <summary>
        /// Frame image, null for an empty frame.
        /// </summary>
        public Bitmap Image { get; set; }

        /// <summary>
        /// Reads one frame at the reader's position and leaves the reader at the next one.
        /// </summary>
        /// <param name="reader">Shared reader of the animation data</param>
        /// <param name="animation">Animation whose palette the pixels index</param>
        public Frame(BinaryReader reader, Animation animation)
        {
            ID = reader.ReadUInt16();
            FrameIndex = reader.ReadUInt16();
            Width = reader.ReadInt16();
            Height = reader.ReadInt16();
            if (Width <= 0 || Height <= 0)
            {
                return;
            }

            animation.Width = Math.Max(animation.Width, Width);
            animation.Height = Math.Max(animation.Height, Height);
            using (var image = new DirectBitmap(Width, Height))
            {
                for (int y = 0; y < Height; y++)
                {
                    for (int x = 0; x < Width; x++)
                    {
                        var color = animation.Colors[reader.ReadByte()];
                        image.SetPixel(x, y, color.IsTransparent() ? Color.FromArgb(0, color.Color) : color.Color);
                    }
                }

                Image = (Bitmap)image.Bitmap.Clone();
            }
        }

        /// <summary>
        /// Writes the frame in the layout the reading constructor reads, each pixel of Image as
        /// the index of its color in the animation's palette.
        /// </summary>
        /// <param name="writer">Shared writer of the animation data</param>
        /// <param name="animation">Animation whose palette the pixels index</param>
        public void WriteFrame(BinaryWriter writer, Animation animation)
        {
            writer.Write(ID);
            writer.Write(FrameIndex);
            writer.Write(Width);
            writer.Write(Height);
            if (Width <= 0 || Height <= 0)
            {
                return;
            }

            using (var image = new DirectBitmap(Image))
            {
                for (int y = 0; y < Height; y++)
                {
                    for (int x = 0; x < Width; x++)
                    {
                        var color = new ColorData(image.GetPixel(x, y));
                        writer.Write((byte)animation.Colors.FindIndex(c => c.CompareTo(color)));
                    }
                }
            }
        }
    }
}
