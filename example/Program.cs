/*
 * Loads a gump art file, prints its width and height, and writes its image as a PNG.
 * Usage: Example.exe GUMP_FILE OUTPUT.png
 */
using System;
using System.Drawing.Imaging;
using Zalvazo.Package.CCFiles;

class Program
{
    static void Main(string[] args)
    {
        var gump = new GumpArt(args[0]);
        Console.WriteLine($"{gump.Width} x {gump.Height}");
        gump.Image.Save(args[1], ImageFormat.Png);
    }
}
