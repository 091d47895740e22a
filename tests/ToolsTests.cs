/*
 * Checks the colour tools. nearestColor snaps each channel to a multiple of the step without
 * leaving 0..255. ColorDecrease edits the given bitmap, while ColorDecrease2, GreyScale and
 * BlackAndWhite are checked on returned bitmaps. Dithering gives each block one colour, and the
 * three mixers keep size and leave their input unchanged. Expected colours are worked out by hand
 * from small images.
 */
using System;
using System.Drawing;
using FSharp.BMP;
using Xunit;

public class ToolsTests
{
    static readonly Color Red = Color.FromArgb(200, 10, 10);

    // Channels spanning 0..255 in both directions; the mixers once failed on such images.
    static Bitmap Gradient()
    {
        // x*255/31 runs from 0 at x=0 to 255 at x=31, and blue runs the other way, so both ends of
        // every channel appear.
        return Images.Make(32, 32, (x, y) => Color.FromArgb(x * 255 / 31, y * 255 / 31, 255 - x * 255 / 31));
    }

    static void AssertOnGrid(Bitmap bitmap, int sens)
    {
        for (int y = 0; y < bitmap.Height; y++)
            for (int x = 0; x < bitmap.Width; x++)
            {
                Color c = bitmap.GetPixel(x, y);
                Assert.True(c.R % sens == 0 && c.G % sens == 0 && c.B % sens == 0, c.ToString());
            }
    }

    [Fact]
    public void NearestColorSnapsToTheGridAndStaysInRange()
    {
        // With step 5, 103 goes up to 105 and 2 goes down to 0.
        Assert.Equal(Color.FromArgb(100, 105, 0).ToArgb(), BitmapCompress.nearestColor(Color.FromArgb(100, 103, 2), 5).ToArgb());
        // White's 255 with step 10 becomes 250, not 260, staying in range.
        Assert.Equal(Color.FromArgb(250, 250, 250).ToArgb(), BitmapCompress.nearestColor(Color.White, 10).ToArgb());
        // With step 32, 100 goes to 96 and 240 to 224, since 256 would be out of range.
        Assert.Equal(Color.FromArgb(96, 224, 0).ToArgb(), BitmapCompress.nearestColor(Color.FromArgb(100, 240, 0), 32).ToArgb());
    }

    [Fact]
    public void ColorDecreaseChangesTheGivenBitmap()
    {
        Bitmap source = Images.Make(2, 2, (x, y) => x == 0 ? Color.White : Red);
        // The very same instance comes back, changed in place; red (200,10,10) already sits on the
        // 10 grid and stays as it is.
        Assert.Same(source, BitmapCompress.ColorDecrease(source, 10));
        Assert.Equal(Color.FromArgb(250, 250, 250).ToArgb(), source.GetPixel(0, 0).ToArgb());
        Assert.Equal(Color.FromArgb(200, 10, 10).ToArgb(), source.GetPixel(1, 1).ToArgb());
    }

    [Fact]
    public void ColorDecrease2ReturnsANewBitmapAndKeepsRedRed()
    {
        Bitmap source = Images.Make(3, 2, (x, y) => x == 0 ? Color.FromArgb(203, 12, 9) : Color.FromArgb(100, 240, 0));
        Bitmap result = BitmapCompress.ColorDecrease2(source, 32);
        // The source keeps its colour; with step 32, 203 goes to 192 and 12 and 9 go to 0.
        Assert.Equal(Color.FromArgb(203, 12, 9).ToArgb(), source.GetPixel(0, 0).ToArgb());
        Assert.Equal(Color.FromArgb(192, 0, 0).ToArgb(), result.GetPixel(0, 1).ToArgb());
        Assert.Equal(Color.FromArgb(96, 224, 0).ToArgb(), result.GetPixel(2, 0).ToArgb());
    }

    [Fact]
    public void GreyScaleTakesTheChannelAverage()
    {
        Bitmap result = BitmapCompress.GreyScale(Images.Make(2, 1, (x, y) => x == 0 ? Red : Color.FromArgb(10, 20, 31)));
        // (200+10+10)/3 = 73.3 gives 73, and (10+20+31)/3 = 20.3 gives 20, so the fraction is
        // dropped.
        Assert.Equal(Color.FromArgb(73, 73, 73).ToArgb(), result.GetPixel(0, 0).ToArgb());
        Assert.Equal(Color.FromArgb(20, 20, 20).ToArgb(), result.GetPixel(1, 0).ToArgb());
    }

    [Fact]
    public void BlackAndWhiteGivesPureBlackOrWhite()
    {
        Bitmap result = BitmapCompress.BlackAndWhite(Images.Make(3, 1, (x, y) => new[] { Red, Color.FromArgb(128, 128, 128), Color.FromArgb(127, 128, 127) }[x]));
        // Channel averages of 73, 128 and 127.3 put the cut between 127 and 128.
        Assert.Equal(Color.Black.ToArgb(), result.GetPixel(0, 0).ToArgb());
        Assert.Equal(Color.White.ToArgb(), result.GetPixel(1, 0).ToArgb());
        Assert.Equal(Color.Black.ToArgb(), result.GetPixel(2, 0).ToArgb());
    }

    [Fact]
    public void DitheringGivesEachBlockOneColourAndCopiesTheOddEdge()
    {
        Color edge = Color.FromArgb(7, 77, 177);
        // The 2 by 2 block alternates two reds, and the third row and column form a partial block
        // in one edge colour.
        Bitmap source = Images.Make(3, 3, (x, y) => x == 2 || y == 2 ? edge : (x + y) % 2 == 0 ? Color.FromArgb(200, 10, 10) : Color.FromArgb(200, 30, 10));
        Bitmap result = BitmapCompress.Dithering(source, 16);
        for (int y = 0; y < 3; y++)
            for (int x = 0; x < 3; x++)
                Assert.Equal((x == 2 || y == 2 ? edge : Color.FromArgb(192, 16, 16)).ToArgb(), result.GetPixel(x, y).ToArgb());
    }

    [Fact]
    public void MixersKeepSizeAndSourceOnSaturatedGradients()
    {
        int sens = 32;
        Bitmap source = Gradient();
        foreach (Func<Bitmap, int, Bitmap> mix in new Func<Bitmap, int, Bitmap>[] { BitmapCompress.MixCorner2, BitmapCompress.MixCorner3, BitmapCompress.MixCenter3 })
        {
            Bitmap result = mix(source, sens);
            Assert.Equal(source.Size, result.Size);
        }
        // The source is compared with a freshly built gradient to prove that no mixer changed it.
        Images.AssertSame(Gradient(), source);
        // MixCenter3 output must sit on the step grid on every channel.
        AssertOnGrid(BitmapCompress.MixCenter3(source, sens), sens);
        // Where every channel passes 255 together, the pixel becomes white.
        Bitmap white = Images.Make(6, 6, (x, y) => Color.White);
        Images.AssertSame(white, BitmapCompress.MixCenter3(white, 5));
    }
}
