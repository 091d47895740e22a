/*
 * Round-trips bitmaps through the three RLE encoders, RLEsave and RLEdecode. The tests check run
 * lengths, the merging of near colours under a tolerance, and errors on damaged files.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using FSharp.BMP;
using Xunit;

public class RleTests
{
    static readonly Color Red = Color.FromArgb(200, 30, 30), Blue = Color.FromArgb(20, 40, 220), Green = Color.FromArgb(10, 200, 10);

    // Every pixel lies within 10 of the first on each channel; row 0 and row 1 differ in red.
    static readonly Bitmap NearColours = Images.Make(4, 2, (x, y) =>
        y == 1 ? Color.FromArgb(102, 100, 100) : new[] { Color.FromArgb(100, 100, 100), Color.FromArgb(104, 100, 100), Color.FromArgb(100, 103, 100), Color.FromArgb(100, 100, 100) }[x]);

    /// <summary>
    /// Saves to a fresh temporary file and decodes it, so every check also goes through the file
    /// format.
    /// </summary>
    static Bitmap RoundTrip(BitmapCompress.RLEdata data)
    {
        string file = Images.TempFile();
        BitmapCompress.RLEsave(data, file);
        return BitmapCompress.RLEdecode(file);
    }

    [Fact]
    public void RleRoundTripGivesTheSameImage()
    {
        Bitmap source = Images.Make(7, 3, (x, y) => x < 3 ? Red : (y == 1 && x == 5) ? Green : Blue);
        Images.AssertSame(source, RoundTrip(BitmapCompress.RLEencode(source)));
    }

    [Fact]
    public void RunsLongerThan255AreSplitAndDecodeWhole()
    {
        Bitmap source = Images.Make(300, 1, (x, y) => Red);
        BitmapCompress.RLEdata data = BitmapCompress.RLEencode(source);
        // A 300-pixel run of one colour is expected as 255 followed by 45.
        Assert.Equal(new[] { 255, 45 }, data.l2.Select(c => c.n));
        Images.AssertSame(source, RoundTrip(data));
    }

    [Fact]
    public void ToleranceMergesNearColoursPerRowIntoTheAnchorColour()
    {
        BitmapCompress.RLEdata data = BitmapCompress.RLEsensitiveEncode(NearColours, 10);
        // Tolerance 10 gives one run of 4 per row, even though row 1 is also close to row 0. Each
        // run decodes to its row's first pixel: (100,100,100), then (102,100,100).
        Assert.True(data.l2.Length < BitmapCompress.RLEencode(NearColours).l2.Length);
        Assert.Equal(new[] { 4, 4 }, data.l2.Select(c => c.n));
        Images.AssertSame(Images.Make(4, 2, (x, y) => NearColours.GetPixel(0, y)), RoundTrip(data));
    }

    [Fact]
    public void ToleranceAverageStoresEachRunsAverage()
    {
        BitmapCompress.RLEdata data = BitmapCompress.RLEsensitiveAvgEncode(NearColours, 10);
        Assert.Equal(new[] { 4, 4 }, data.l2.Select(c => c.n));
        // Row 0 red averages (100+104+100+100)/4 = 101; green (100+100+103+100)/4 = 100.75 is
        // stored as 100. Row 1 is uniform at 102.
        Images.AssertSame(Images.Make(4, 2, (x, y) => y == 0 ? Color.FromArgb(101, 100, 100) : Color.FromArgb(102, 100, 100)), RoundTrip(data));
    }

    [Fact]
    public void BrokenOrCutFilesGiveInvalidDataException()
    {
        string file = Images.TempFile();
        BitmapCompress.RLEsave(BitmapCompress.RLEencode(NearColours), file);
        byte[] bytes = File.ReadAllBytes(file);

        byte[] zeroWidth = (byte[])bytes.Clone();
        // Zeroing byte 3 of the header must make decoding fail.
        zeroWidth[3] = 0;
        File.WriteAllBytes(file, zeroWidth);
        Assert.Throws<InvalidDataException>(() => BitmapCompress.RLEdecode(file));

        // Cutting the last 5 bytes leaves the runs short of the pixels the header promises.
        File.WriteAllBytes(file, bytes.Take(bytes.Length - 5).ToArray());
        Assert.Throws<InvalidDataException>(() => BitmapCompress.RLEdecode(file));
    }
}
