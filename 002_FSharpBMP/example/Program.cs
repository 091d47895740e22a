using System;
using System.Drawing;
using System.IO;
using FSharp.BMP;

// Usage: Example <bitmap> <output folder> [tolerance]
// Writes the bitmap with each of the four compressions, decodes each file back, saves the
// decoded images as .bmp and prints each file's size.
class Example
{
    static void Main(string[] args)
    {
        Bitmap source = new Bitmap(args[0]);
        string folder = args[1];
        int tolerance = args.Length > 2 ? int.Parse(args[2]) : 10;
        Directory.CreateDirectory(folder);

        Write(folder, "rle", file => BitmapCompress.RLEsave(BitmapCompress.RLEencode(source), file));
        Write(folder, "rletol", file => BitmapCompress.RLEsave(BitmapCompress.RLEsensitiveEncode(source, tolerance), file));
        Write(folder, "rleavg", file => BitmapCompress.RLEsave(BitmapCompress.RLEsensitiveAvgEncode(source, tolerance), file));
        Write(folder, "huf", file => BitmapCompress.HuffmanEncode(source, file));
    }

    static void Write(string folder, string name, Action<string> encode)
    {
        string file = Path.Combine(folder, name + "." + (name == "huf" ? "huf" : "rle"));
        encode(file);
        Bitmap decoded = name == "huf" ? BitmapCompress.HuffmanDecode(file) : BitmapCompress.RLEdecode(file);
        decoded.Save(Path.Combine(folder, name + ".bmp"), System.Drawing.Imaging.ImageFormat.Bmp);
        Console.WriteLine("{0}: {1} bytes", Path.GetFileName(file), new FileInfo(file).Length);
    }
}
