/*
 * Tests the F# Huffman coder from C#. It covers a whole-bitmap round trip through a file and the
 * Huffman class's encode and decode on a pixel list. It also checks the helpers that list colours
 * and count them in a sorted pixel list, and tree building from weighted leaves. The last test
 * checks that a file whose header count runs past its data is rejected.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using FSharp.BMP;
using Microsoft.FSharp.Collections;
using Xunit;

public class HuffmanTests
{
    /// <summary>
    /// Three distinct pixels used as symbols; the tests give them weights 5, 2 and 1, so A is the
    /// most frequent.
    /// </summary>
    static readonly BitmapCompress.pixel A = new BitmapCompress.pixel(1, 2, 3), B = new BitmapCompress.pixel(4, 5, 6), C = new BitmapCompress.pixel(7, 8, 9);

    static FSharpList<T> List<T>(params T[] items)
    {
        // Builds an F# list, the type the library's functions take and return.
        return ListModule.OfArray(items);
    }

    [Fact]
    public void HuffmanRoundTripGivesTheSameImage()
    {
        Color[] colours = { Color.FromArgb(200, 30, 30), Color.FromArgb(20, 40, 220), Color.FromArgb(10, 200, 10), Color.White };
        // The formula spreads the four colours unevenly over a 9 by 7 image.
        Bitmap source = Images.Make(9, 7, (x, y) => colours[(x * y + x) % 7 % 4]);
        string file = Images.TempFile();
        BitmapCompress.HuffmanEncode(source, file);
        Images.AssertSame(source, BitmapCompress.HuffmanDecode(file));
    }

    [Fact]
    public void HuffmanClassDecodesWhatItEncodes()
    {
        BitmapCompress.Huffman huffman = new BitmapCompress.Huffman(List(A, B, C), List(5, 2, 1));
        FSharpList<BitmapCompress.pixel> pixels = List(C, A, A, B, A, C, B);
        int[] bits = huffman.encode(pixels, huffman.huffmanCodeTable);
        Assert.Equal(pixels, huffman.decode(bits, huffman.tree));
        // A, with weight 5, must get a strictly shorter code than C, with weight 1.
        Assert.True(huffman.encodeOne(A, huffman.huffmanCodeTable).Length < huffman.encodeOne(C, huffman.huffmanCodeTable).Length);
    }

    [Fact]
    public void CountsStayAlignedWithTheirColours()
    {
        FSharpList<BitmapCompress.pixel> sorted = List(A, A, A, B, C, C);
        FSharpList<BitmapCompress.pixel> colours = BitmapCompress.DifferentColorsList(sorted);
        // Frequencies is reversed here so that each count lines up with its colour from
        // DifferentColorsList: A, B, C gives 3, 1, 2.
        FSharpList<int> counts = ListModule.Reverse(BitmapCompress.Frequencies(sorted));
        Assert.Equal(new[] { A, B, C }, colours);
        Assert.Equal(new[] { 3, 1, 2 }, counts);
        Assert.Equal(2, BitmapCompress.FrequencyOfOne(counts, colours, C));
    }

    [Fact]
    public void CodeTreeMergesTheLowestPairsAndFailsWithoutInput()
    {
        // With weights 5, 2 and 1, B and C merge first into a node of 3, and that node joins leaf
        // A into a root of 8.
        BitmapCompress.HuffmanTree tree = BitmapCompress.buildCodeTree(BitmapCompress.huffmanTreeLeafs(List(A, B, C), List(5, 2, 1)));
        Assert.Equal(8, BitmapCompress.frequency(tree));
        BitmapCompress.HuffmanTree.Node root = (BitmapCompress.HuffmanTree.Node)tree;
        Assert.Equal(3, BitmapCompress.frequency(root.Item2));
        Assert.Equal(BitmapCompress.HuffmanTree.NewLeaf(A, 5), root.Item3);
        // An empty leaf list has no tree to build and must throw.
        Assert.ThrowsAny<Exception>(() => BitmapCompress.buildCodeTree(FSharpList<BitmapCompress.HuffmanTree>.Empty));
    }

    [Fact]
    public void HeaderCountsBeyondTheFileGiveInvalidDataException()
    {
        string file = Images.TempFile();
        BitmapCompress.HuffmanEncode(Images.Make(3, 2, (x, y) => x == 0 ? Color.Red : Color.Blue), file);
        byte[] bytes = File.ReadAllBytes(file);
        // Overwrites the Int32 at offset 15 with 1000, a count far larger than this six-pixel file
        // holds.
        BitConverter.GetBytes(1000).CopyTo(bytes, 15);
        File.WriteAllBytes(file, bytes);
        Assert.Throws<InvalidDataException>(() => BitmapCompress.HuffmanDecode(file));
    }
}
