/*
 * Test helpers that build a bitmap from a per-pixel colour function, compare two bitmaps by size
 * and ARGB per pixel, and make unique temporary paths.
 */
using System;
using System.Drawing;
using System.IO;

static class Images
{
    public static Bitmap Make(int width, int height, Func<int, int, Color> colour)
    {
        Bitmap bitmap = new Bitmap(width, height);
        for (int y = 0; y < height; y++)
            for (int x = 0; x < width; x++)
                bitmap.SetPixel(x, y, colour(x, y));
        return bitmap;
    }

    public static void AssertSame(Bitmap expected, Bitmap actual)
    {
        Xunit.Assert.Equal(expected.Size, actual.Size);
        for (int y = 0; y < expected.Height; y++)
            for (int x = 0; x < expected.Width; x++)
                Xunit.Assert.Equal(expected.GetPixel(x, y).ToArgb(), actual.GetPixel(x, y).ToArgb());
    }

    public static string TempFile()
    {
        // Only a name is made and nothing is created, so callers may write a file there or create
        // a directory.
        return Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
    }
}
