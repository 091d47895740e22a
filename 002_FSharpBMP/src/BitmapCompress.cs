/*
 * Turns a Bitmap into compressed data and back, using run-length codes and a Huffman coding of
 * pixel colors. pixel is an ordered, hashable triple of bytes stored blue, green, red; code1 pairs
 * a pixel with a list of ints, and code2 pairs a pixel with an int. The run-length entry points
 * flatten the image into a pixel list, encode it into a list of code2 values, and keep the width
 * and height beside it; RLEsave writes that data to a file. The Huffman path sorts the pixel list
 * to get distinct colors and frequencies, builds a Huffman value from them, and then encodes the
 * unsorted list. HuffmanDecode reads the header and the stored table, rebuilds the Huffman value,
 * and paints the decoded pixels into a new Bitmap.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using System.IO;
using Microsoft.FSharp;

namespace FSharp.BMP {
  public static partial class BitmapCompress {

    /// <summary>
    /// Equality and ordering look only at the three bytes, and the constructor takes them in blue,
    /// green, red order, so new pixel(b, g, r) is not (r, g, b).
    /// </summary>
    [Serializable]
    public sealed class pixel : IEquatable<pixel>, IStructuralEquatable, IComparable<pixel>, IComparable, IStructuralComparable {

      internal byte blue;

      public byte b {
        get {
          return this.blue;
        }
      }

      internal byte green;

      public byte g {
        get {
          return this.green;
        }
      }

      internal byte red;

      public byte r {
        get {
          return this.red;
        }
      }

      public pixel(byte b, byte g, byte r) {
        this.blue = b;
        this.green = g;
        this.red = r;
      }

      /// <summary>
      /// Orders by blue, then green, then red, comparing each as an unsigned byte. For example,
      /// (b=1, g=200, r=0) sorts before (b=2, g=0, r=0) because blue decides first. A null argument
      /// sorts below any pixel, so the result is 1.
      /// </summary>
      public int CompareTo(pixel obj) {
        if (this != null) {
          if (obj != null) {
            byte mine = this.blue;
            byte theirs = obj.blue;
            int blueOrder = (mine < theirs) ? -1 : ((mine > theirs) ? 1 : 0);
            if (blueOrder == 0) {
              byte mineGreen = this.green;
              byte theirsGreen = obj.green;
              int greenOrder = (mineGreen < theirsGreen) ? -1 : ((mineGreen > theirsGreen) ? 1 : 0);
              if (greenOrder == 0) {
                byte mineRed = this.red;
                byte theirsRed = obj.red;
                return (mineRed >= theirsRed) ? ((mineRed > theirsRed) ? 1 : 0) : (-1);
              }
              return greenOrder;
            }
            return blueOrder;
          }
          return 1;
        }
        if (obj != null) {
          return -1;
        }
        return 0;
      }

      public int CompareTo(object obj) {
        // The cast throws InvalidCastException when obj is not a pixel, while a null obj reaches
        // the null branch and gives 1.
        return CompareTo((pixel)obj);
      }

      /// <summary>
      /// Uses the same blue, green, red order as CompareTo(pixel). comp is never used, because
      /// bytes need no custom comparer.
      /// </summary>
      public int CompareTo(object obj, IComparer comp) {
        pixel other = (pixel)obj;
        if (this != null) {
          if (other != null) {
            byte mine = this.blue;
            byte theirs = other.blue;
            int blueOrder = (mine < theirs) ? -1 : ((mine > theirs) ? 1 : 0);
            if (blueOrder == 0) {
              byte mineGreen = this.green;
              byte theirsGreen = other.green;
              int greenOrder = (mineGreen < theirsGreen) ? -1 : ((mineGreen > theirsGreen) ? 1 : 0);
              if (greenOrder == 0) {
                byte mineRed = this.red;
                byte theirsRed = other.red;
                return (mineRed >= theirsRed) ? ((mineRed > theirsRed) ? 1 : 0) : (-1);
              }
              return greenOrder;
            }
            return blueOrder;
          }
          return 1;
        }
        if (other != null) {
          return -1;
        }
        return 0;
      }

      /// <summary>
      /// Mixes red, then green, then blue into the hash with a shift-and-add step and a fixed
      /// constant. Equal pixels therefore hash equally, while swapping red and blue generally
      /// changes the hash. comp is unused.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp) {
        if (this != null) {
          int hash = 0;
          hash = -1640531527 + (this.red + ((hash << 6) + (hash >> 2)));
          hash = -1640531527 + (this.green + ((hash << 6) + (hash >> 2)));
          return -1640531527 + (this.blue + ((hash << 6) + (hash >> 2)));
        }
        return 0;
      }

      public override int GetHashCode() {
        // Goes through the structural overload so both hash paths give the same value.
        return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }

      public bool Equals(object obj, IEqualityComparer comp) {
        if (this != null) {
          pixel other = obj as pixel;
          if (other != null) {
            if (this.blue == other.blue) {
              if (this.green == other.green) {
                return this.red == other.red;
              }
              return false;
            }
            return false;
          }
          return false;
        }
        return obj == null;
      }

      public bool Equals(pixel obj) {
        if (this != null) {
          if (obj != null) {
            if (this.blue == obj.blue) {
              if (this.green == obj.green) {
                return this.red == obj.red;
              }
              return false;
            }
            return false;
          }
          return false;
        }
        return obj == null;
      }

      /// <summary>
      /// A null or non-pixel obj gives false rather than throwing, unlike CompareTo(object).
      /// </summary>
      public override bool Equals(object obj) {
        pixel other = obj as pixel;
        if (other != null) {
          return this.Equals(other);
        }
        return false;
      }
    }

    [Serializable]
    public sealed class code1 : IEquatable<code1>, IStructuralEquatable, IComparable<code1>, IComparable, IStructuralComparable {

      internal pixel codePixel;

      public pixel p {
        get {
          return this.codePixel;
        }
      }

      internal FSharpList<int> codeBits;

      public FSharpList<int> k {
        get {
          return this.codeBits;
        }
      }

      public code1(pixel p, FSharpList<int> k) {
        this.codePixel = p;
        this.codeBits = k;
      }

      /// <summary>
      /// Compares the pixels first, and only on a tie compares the int lists element by element
      /// with F# structural comparison, where a shorter prefix sorts first. codePixel must be
      /// non-null on this instance, because its CompareTo is called on it.
      /// </summary>
      public int CompareTo(code1 obj) {
        if (this != null) {
          if (obj != null) {
            IComparer comp = LanguagePrimitives.GenericComparer;
            int pixelOrder = this.codePixel.CompareTo(obj.codePixel, comp);
            if (pixelOrder == 0) {
              IComparer comp2 = LanguagePrimitives.GenericComparer;
              return this.codeBits.CompareTo(obj.codeBits, comp2);
            }
            return pixelOrder;
          }
          return 1;
        }
        if (obj != null) {
          return -1;
        }
        return 0;
      }

      public int CompareTo(object obj) {
        return CompareTo((code1)obj);
      }

      public int CompareTo(object obj, IComparer comp) {
        code1 other = (code1)obj;
        if (this != null) {
          if (other != null) {
            int pixelOrder = this.codePixel.CompareTo(other.codePixel, comp);
            if (pixelOrder == 0) {
              return this.codeBits.CompareTo(other.codeBits, comp);
            }
            return pixelOrder;
          }
          return 1;
        }
        if (other != null) {
          return -1;
        }
        return 0;
      }

      /// <summary>
      /// Hashes the list first and then the pixel, using the same mixing step as pixel. Both fields
      /// must be non-null.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp) {
        if (this != null) {
          int hash = 0;
          hash = -1640531527 + (this.codeBits.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
          return -1640531527 + (this.codePixel.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
        }
        return 0;
      }

      public override int GetHashCode() {
        return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }

      public bool Equals(object obj, IEqualityComparer comp) {
        if (this != null) {
          code1 other = obj as code1;
          if (other != null) {
            if (this.codePixel.Equals(other.codePixel, comp)) {
              return this.codeBits.Equals(other.codeBits, comp);
            }
            return false;
          }
          return false;
        }
        return obj == null;
      }

      public bool Equals(code1 obj) {
        if (this != null) {
          if (obj != null) {
            if (this.codePixel.Equals(obj.codePixel)) {
              // The lists are equal when they have the same ints in the same order.
              return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<int>>(this.codeBits, obj.codeBits);
            }
            return false;
          }
          return false;
        }
        return obj == null;
      }

      public override bool Equals(object obj) {
        code1 other = obj as code1;
        if (other != null) {
          return this.Equals(other);
        }
        return false;
      }
    }

    [Serializable]
    public sealed partial class code2 : IEquatable<code2>, IStructuralEquatable, IComparable<code2>, IComparable, IStructuralComparable {

      internal pixel cs;

      public pixel p {
        get {
          return this.cs;
        }
      }

      internal int ct;

      public int n {
        get {
          return this.ct;
        }
      }

      /// <summary>
      /// Stores p and n without checks, so a null pixel is accepted.
      /// </summary>
      public code2(pixel p, int n) {
        this.cs = p;
        this.ct = n;
      }
    }

    /// <summary>
    /// Writes three marker characters, data.w, data.h, the count of code2 entries, one entry per
    /// code, and then two zero bytes. FileMode.Create replaces any existing file.
    /// </summary>
    public static void RLEsave(RLEdata data, string filename) {
      FileStream output = new FileStream(filename, FileMode.Create, FileAccess.ReadWrite);
      BinaryWriter binaryWriter = new BinaryWriter(output);
      try {
        binaryWriter.Write('R');
        binaryWriter.Write('L');
        binaryWriter.Write('E');
        binaryWriter.Write(data.w);
        binaryWriter.Write(data.h);
        binaryWriter.Write(data.l2.Length);
        FSharpFunc<code2, Unit> mapping = new an(binaryWriter);
        // Map is run only for its effects, and the resulting list of units is discarded.
        ListModule.Map<code2, Unit>(new ao(mapping), data.l2);
        binaryWriter.Write((byte)0);
        binaryWriter.Write((byte)0);
      } finally {
        // Closing the writer also closes the FileStream beneath it, and the finally block does
        // this even when a write throws.
        binaryWriter.Close();
      }
    }

    public static RLEdata RLEencode(Bitmap inputbitmap) {
      FSharpFunc<FSharpList<pixel>, FSharpList<code2>> encode = new aq();
      FSharpList<pixel> inputlist = BitmapCompress.pixelListFromImage(inputbitmap);
      // Width and height are stored beside the codes because the flat code list carries no image
      // shape.
      return new RLEdata(encode.Invoke(inputlist), inputbitmap.Width, inputbitmap.Height);
    }

    public static RLEdata RLEsensitiveEncode(Bitmap inputbitmap, int sens) {
      FSharpFunc<FSharpList<pixel>, FSharpFunc<int, FSharpList<code2>>> encode = new au(inputbitmap);
      FSharpList<pixel> inputlist = BitmapCompress.pixelListFromImage(inputbitmap);
      // InvokeFast applies the curried encoder to the pixel list and sens in one call.
      return new RLEdata(FSharpFunc<FSharpList<pixel>, int>.InvokeFast<FSharpList<code2>>(encode, inputlist, sens), inputbitmap.Width, inputbitmap.Height);
    }

    public static RLEdata RLEsensitiveAvgEncode(Bitmap inputbitmap, int sens) {
      FSharpFunc<FSharpList<pixel>, FSharpFunc<int, FSharpList<code2>>> encode = new ba(inputbitmap);
      FSharpList<pixel> inputlist = BitmapCompress.pixelListFromImage(inputbitmap);
      // Built like RLEsensitiveEncode, except for the encoder object it constructs from the
      // bitmap.
      return new RLEdata(FSharpFunc<FSharpList<pixel>, int>.InvokeFast<FSharpList<code2>>(encode, inputlist, sens), inputbitmap.Width, inputbitmap.Height);
    }

    public static FSharpList<HuffmanTree> huffmanTreeLeafs(FSharpList<pixel> symbols, FSharpList<int> frequencies) {
      // Pairs each symbol with the frequency at the same index. List.zip throws when the two lists
      // differ in length.
      return ListModule.Map<Tuple<pixel, int>, HuffmanTree>(new bd(), ListModule.Zip<pixel, int>(symbols, frequencies));
    }

    /// <summary>
    /// Returns item1 for a Node and item2 for a Leaf. Any tree that is not a Node is cast to Leaf.
    /// </summary>
    public static int frequency(HuffmanTree node) {
      HuffmanTree huffmanTree = node;
      bool isNode = huffmanTree is HuffmanTree.Node;
      if (isNode) {
        HuffmanTree.Node node2 = (HuffmanTree.Node)huffmanTree;
        int item = node2.item1;
        return item;
      }
      HuffmanTree.Leaf leaf = (HuffmanTree.Leaf)huffmanTree;
      int item2 = leaf.item2;
      return item2;
    }

    /// <summary>
    /// Each pass sorts the roots, takes the first two, and puts back one Node weighted by their
    /// sum, so n roots need n-1 passes. For example, three leaves become two roots after the first
    /// pass and one after the second, which is returned. An empty list fails.
    /// </summary>
    public static HuffmanTree buildCodeTree(FSharpList<HuffmanTree> roots) {
      while (true) {
        // The whole list is re-sorted on every pass because the new Node may belong anywhere in
        // the order. List.sortBy is stable, so equal keys keep their current order.
        FSharpList<HuffmanTree> sorted = ListModule.SortBy<HuffmanTree, int>(new be(), roots);
        if (sorted.TailOrNull == null) {
          // FailWith throws, so this return never completes.
          return Operators.FailWith<HuffmanTree>("Cannot build a Huffman Tree for without input.");
        }
        if (sorted.TailOrNull.TailOrNull == null) {
          return sorted.HeadOrDefault;
        }
        FSharpList<HuffmanTree> afterFirst = sorted.TailOrNull;
        FSharpList<HuffmanTree> rest = afterFirst.TailOrNull;
        HuffmanTree second = afterFirst.HeadOrDefault;
        HuffmanTree first = sorted.HeadOrDefault;
        int sum = BitmapCompress.frequency(first) + BitmapCompress.frequency(second);
        // first becomes the Node's first child and second its second child; for example, weights 1
        // and 2 give a Node of weight 3.
        roots = FSharpList<HuffmanTree>.Cons(HuffmanTree.NewNode(sum, first, second), rest);
      }
    }

    /// <summary>
    /// Keeps the first value of each run of equal values, so a sorted list gives its distinct
    /// values in order: [A;A;B;C;C] gives [A;B;C].
    /// </summary>
    public static FSharpList<T> DifferentColorsList<T>(FSharpList<T> list) {
      FSharpList<T> acc = FSharpList<T>.Empty;
      while (list.TailOrNull != null) {
        T head = list.HeadOrDefault;
        if (acc.IsEmpty || !LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<T>(head, acc.HeadOrDefault)) {
          acc = FSharpList<T>.Cons(head, acc);
        }
        list = list.TailOrNull;
      }
      return ListModule.Reverse<T>(acc);
    }

    public static FSharpList<int> Frequencies(FSharpList<pixel> list) {
      FSharpFunc<FSharpList<pixel>, FSharpFunc<int, FSharpFunc<FSharpList<int>, FSharpList<int>>>> makeFrequencyTable = new bf();
      // Starts the curried table builder with 0 and an empty list as its last two arguments.
      return FSharpFunc<FSharpList<pixel>, int>.InvokeFast<FSharpList<int>, FSharpList<int>>(makeFrequencyTable, list, 0, FSharpList<int>.Empty);
    }

    /// <summary>
    /// Treats f and l as parallel lists: finds the first index in l whose element matches the
    /// predicate built from p, and returns f at that index. List.findIndex throws
    /// KeyNotFoundException when nothing matches, and indexing throws when f is too short.
    /// </summary>
    public static int FrequencyOfOne<T>(FSharpList<int> f, FSharpList<T> l, T p) {
      int index = ListModule.FindIndex<T>(new bg<T>(p), l);
      int num = f[index];
      return num;
    }

    public static void HuffmanEncode(Bitmap inputbitmap, string filename) {
      FSharpFunc<FSharpList<int>, int> count = new bq();
      FSharpFunc<FSharpList<int>, FSharpList<int>> length = new BinListToChunks(count);
      FSharpFunc<FSharpList<int>, FSharpFunc<FSharpList<pixel>, FSharpFunc<Bitmap, FSharpFunc<Huffman, FSharpFunc<string, Unit>>>>> writeFinalData = new HufFileWriter();
      FSharpList<pixel> pixelList = BitmapCompress.pixelListFromImage(inputbitmap);
      // Sorting puts equal colors next to each other, which DifferentColorsList needs in order to
      // reduce each color to one entry.
      FSharpList<pixel> fSharpList = ListModule.Sort<pixel>(pixelList);
      FSharpList<pixel> fSharpList2 = BitmapCompress.DifferentColorsList<pixel>(fSharpList);
      // The distinct colors and the reversed frequencies both come from the same sorted pixel
      // order.
      Huffman huffman = new Huffman(fSharpList2, ListModule.Reverse<int>(BitmapCompress.Frequencies(ListModule.Sort<pixel>(fSharpList))));
      // Encodes pixelList rather than the sorted list, so the bits follow the image's own pixel
      // order.
      FSharpList<int> values = length.Invoke(ArrayModule.ToList<int>(huffman.encode<pixel, int>(pixelList, huffman.huffmanCodeTable)));
      FSharpFunc<FSharpList<int>, FSharpList<pixel>>.InvokeFast<Bitmap, Huffman, string, Unit>(writeFinalData, values, huffman.list, inputbitmap, huffman, filename);
    }

    public static Bitmap HuffmanDecode(string filename) {
      FileStream output = new FileStream(filename, FileMode.Open, FileAccess.Read);
      BinaryReader binaryReader = new BinaryReader(output);
      // Skips the three marker characters that begin the file.
      binaryReader.ReadChars(3);
      int width = binaryReader.ReadInt32();
      int height = binaryReader.ReadInt32();
      int codeCount = binaryReader.ReadInt32();
      int dataCount = binaryReader.ReadInt32();
      // Bytes left after the three characters and the four 32-bit integers.
      long remaining = output.Length - output.Position;
      // The check treats each entry as taking at least one byte. For example, with 81 bytes left,
      // codeCount 50 and dataCount 40 fail because 40 is greater than 81 - 50 = 31.
      if (width <= 0 || height <= 0 || codeCount < 0 || dataCount < 0 || codeCount > remaining || dataCount > remaining - codeCount) {
        // Closes the reader before throwing so the file handle is released.
        binaryReader.Close();
        throw new InvalidDataException("Invalid Huffman file header.");
      }
      FSharpList<code2> list = FSharpFunc<int, FSharpList<code2>>.InvokeFast<FSharpList<code2>>(new CodeTableReader(binaryReader), codeCount, FSharpList<code2>.Empty);
      FSharpList<pixel> pixelList = FSharpFunc<FSharpList<code2>, FSharpList<pixel>>.InvokeFast<FSharpList<pixel>>(new CodesToPixels(), list, FSharpList<pixel>.Empty);
      FSharpList<int> counts = FSharpFunc<FSharpList<code2>, FSharpList<int>>.InvokeFast<FSharpList<int>>(new CodesToFrequencies(), list, FSharpList<int>.Empty);
      // The tree is not stored in the file. It is rebuilt from the stored pixels and counts, so
      // decoding depends on this producing the tree the encoder used.
      Huffman huffman = new Huffman(pixelList, counts);
      // Reads dataCount values straight after the code table, so these reads must follow the
      // file's layout order.
      FSharpList<int> bits = FSharpFunc<int, FSharpList<int>>.InvokeFast<FSharpList<int>>(new IntReader(binaryReader), dataCount, FSharpList<int>.Empty);
      FSharpFunc<int, FSharpList<int>> toBits = new DecodeIntToBinFunc();
      FSharpFunc<FSharpList<int>, FSharpList<int>> expandBits = new ChunksToBin(toBits);
      // The read values are reversed before they are expanded to bits, so the order used here is
      // the opposite of the order in the list IntReader returns.
      int[] encodedBits = ListModule.ToArray<int>(expandBits.Invoke(ListModule.Reverse<int>(bits)));
      // Closed only after every read, since all three readers share this reader.
      binaryReader.Close();
      HuffmanTree tree = huffman.tree;
      pixel[] array = huffman.decode(encodedBits, tree);
      // The product is taken as a long so a large width and height cannot overflow an int; for
      // example, 50000 × 50000 is 2,500,000,000, which is past int's maximum. Decoded pixels
      // beyond width × height are ignored.
      if ((long)width * height > array.Length) {
        throw new InvalidDataException("Huffman data does not cover the image size.");
      }
      Bitmap bitmap = new Bitmap(width, height);
      for (int y = 0; y < height; y++) {
        for (int x = 0; x < width; x++) {
          // Pixels are laid out row-major: with width 4, x = 1 and y = 2 give index 2 × 4 + 1 = 9.
          pixel item2 = ArrayModule.Get<pixel>(array, y * width + x);
          // The three-argument FromArgb gives full alpha. The channels go in red, green, blue
          // order, while pixel stores blue first.
          Color color = Color.FromArgb((int)item2.red, (int)item2.green, (int)item2.blue);
          bitmap.SetPixel(x, y, color);
        }
      }
      return bitmap;
    }
  }
}
