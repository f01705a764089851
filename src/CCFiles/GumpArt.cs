/*
 * Reads and writes a row-run-length encoded interface image. The layout is two 32-bit dimensions,
 * a table with one 32-bit offset per row, then for each row a sequence of runs, each a 16-bit
 * RGB555 color and a 16-bit repeat count. Offsets count 4-byte units from the end of the two
 * dimensions, so one run occupies exactly one unit. LoadData decodes into a DirectBitmap and keeps
 * a clone in Image. Save takes its dimensions from Image, encodes the rows with GetLinePixels, and
 * back-fills each row's offset after placing its runs.
 */
using Zalvazo.Package.ClientsCommons;
using Zalvazo.Package.Imaging;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace Zalvazo.Package.CCFiles
{
    /// <summary>
    /// Class for managing Reading/Writing CC GumpArt.
    /// </summary>
    public class GumpArt
    {
        /// <summary>
        /// Gets or sets image width.
        /// </summary>
        public int Width { get; set; }

        /// <summary>
        /// Gets or sets the image height.
        /// </summary>
        public int Height { get; set; }

        /// <summary>
        /// Gets or sets the image.
        /// </summary>
        public Bitmap Image { get; set; }

        /// <summary>
        /// GumpArt Constructor.
        /// </summary>
        public GumpArt()
        {

        }

        /// <summary>
        /// Loads GumpArt Data from a given file name
        /// </summary>
        /// <param name="fileName">File to load from</param>
        public GumpArt(String fileName) : this(File.ReadAllBytes(fileName))
        {

        }

        /// <summary>
        /// Loads GumpArt Data from a given file data
        /// </summary>
        /// <param name="data">File data to load from</param>
        public GumpArt(byte[] data)
        {
            LoadData(data);
        }

        /// <summary>
        /// Save GumpArt to a file in a destination
        /// </summary>
        /// <param name="fileName">File to save to</param>
        public void Save(String fileName)
        {
            // Image is required, and Width and Height are overwritten from it before anything is
            // written.
            if (Image == null)
            {
                throw new Exception($"No image for {Path.GetFileName(fileName)}!");
            }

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
                using (BinaryWriter writer = new BinaryWriter(stream))
                {
                    Width = Image.Width;
                    Height = Image.Height;

                    writer.Write(Width);
                    writer.Write(Height);
                    // A zero-sized image ends the file after the two dimensions, which LoadData
                    // also treats as empty.
                    if (Width <= 0 || Height <= 0)
                    {
                        return;
                    }

                    var pStart = writer.BaseStream.Position;
                    var lookup = new Int32[Height];
                    // Reserves one 32-bit slot per row and records its position so the real offset
                    // can be patched in once the runs are placed.
                    for (int i = 0; i < Height; i++)
                    {
                        lookup[i] = (Int32)writer.BaseStream.Position;
                        writer.Write(lookup[i]);
                    }
                    var off = writer.BaseStream.Position;

                    var colorRLE = GetLinePixels();

                    for (int y = 0; y < Height; y++)
                    {
                        writer.BaseStream.Seek(lookup[y], SeekOrigin.Begin);
                        var line = colorRLE[y];
                        // Offsets are in 4-byte units from pStart. With Height 2 the table takes 8
                        // bytes, so row 0 gets 2; if that row has 3 runs (12 bytes), row 1 gets 5.
                        writer.Write((Int32)((off - pStart) / 4));
                        // Returns to the end of the previous row's runs before writing this row.
                        writer.BaseStream.Seek(off, SeekOrigin.Begin);
                        for (int i = 0; i < line.Count; i++)
                        {
                            var run = line[i];
                            writer.Write(run.Key);
                            writer.Write(run.Value);
                        }
                        off = writer.BaseStream.Position;
                    }
                }
            }
        }

        private void LoadData(byte[] data)
        {
            using (MemoryStream stream = new MemoryStream(data))
            {
                using (BinaryReader reader = new BinaryReader(stream))
                {
                    Width = reader.ReadInt32();
                    Height = reader.ReadInt32();

                    // Non-positive dimensions return early and leave Image null.
                    if (Width <= 0 || Height <= 0)
                    {
                        return;
                    }
                    var pStart = (int)reader.BaseStream.Position;
                    using (var image = new DirectBitmap(Width, Height))
                    {

                        var lookup = new Int32[Height];
                        for (int i = 0; i < Height; i++)
                        {
                            lookup[i] = reader.ReadInt32();
                        }
                        for (var y = 0; y < Height; y++)
                        {
                            // Converts the row offset from 4-byte units back to a byte position
                            // relative to pStart.
                            reader.BaseStream.Seek((pStart + (lookup[y] << 2)), SeekOrigin.Begin);
                            // The run count is the gap to the next row's offset, so offsets 2 and
                            // 5 give row 0 three runs. The last row has no next entry and uses the
                            // remaining bytes divided by 4.
                            var pSize = (int)(y < Height - 1 ? lookup[y + 1] - lookup[y] : (reader.BaseStream.Length - reader.BaseStream.Position) / 4);
                            var pIndex = 0;
                            for (var p = 0; p < pSize; p++)
                            {
                                var color = new ColorData(reader.ReadUInt16()).Color;
                                var rle = reader.ReadUInt16();
                                for (var x = 0; x < rle; x++)
                                {
                                    image.SetPixel(pIndex, y, color);
                                    pIndex++;
                                }
                            }
                        }
                        // The clone is kept because the DirectBitmap is disposed when the using
                        // block ends.
                        Image = (Bitmap)image.Bitmap.Clone();
                    }
                }
            }
        }

        /// <summary>
        /// Builds, for each row, runs of identical RGB555 colors from left to right through
        /// ColorData.ColorRGB555. A row of red, red, blue becomes (red, 2) then (blue, 1).
        /// </summary>
        private List<List<KeyValuePair<UInt16, UInt16>>> GetLinePixels()
        {
            var data = new List<List<KeyValuePair<UInt16, UInt16>>>();
            using (var bitmap = new DirectBitmap(Image))
            {
                for (int y = 0; y < Height; y++)
                {
                    var pLine = new List<KeyValuePair<UInt16, UInt16>>();
                    var current = new KeyValuePair<UInt16, UInt16>();
                    for (int x = 0; x < Width; x++)
                    {
                        var color = new ColorData(bitmap.GetPixel(x, y)).ColorRGB555;
                        // A default pair means no run has started yet. After the first pixel the
                        // count is at least 1, so this matches only at the start of a row.
                        if (current.Equals(default(KeyValuePair<UInt16, UInt16>)))
                        {
                            current = new KeyValuePair<UInt16, UInt16>(color, 1);
                        }
                        else if (current.Key == color)
                        {
                            current = new KeyValuePair<UInt16, UInt16>(color, (UInt16)(current.Value + 1));
                        }
                        else
                        {
                            pLine.Add(current);
                            current = new KeyValuePair<UInt16, UInt16>(color, 1);
                        }
                    }

                    // Adds the run still open when the row ends; earlier runs were added when the
                    // color changed.
                    if (pLine.Count == 0 || pLine[pLine.Count - 1].Key != current.Key)
                    {
                        pLine.Add(current);
                    }

                    data.Add(pLine);
                }
            }

            return data;
        }
    }
}
