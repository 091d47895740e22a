/*
 * Closures for a run-length image codec working on F# lists of pixel values and System.Drawing
 * bitmaps. For encoding, aq (through ap) groups exactly equal neighbours, while au (through at and
 * ar) groups neighbours whose channels differ by less than a threshold and also ends a run at each
 * row end. Both encoders cap a run at 255 and return code2 entries in scan order, which an writes
 * as blue, green, red and count bytes. For decoding, ag reads those 4-byte runs back, al expands
 * them through aj, ah/ai and ak into a flat pixel list, and am paints that list into a bitmap row
 * by row. ae clamps values so that af can add part of a colour to a bitmap pixel, and aw averages
 * a pixel list.
 */
using System;
using System.Drawing;
using System.IO;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Ops = Microsoft.FSharp.Core.Operators;

namespace FSharp.BMP
{
  public static partial class BitmapCompress
  {
    /// <summary>
    /// Clamps any int into 0..255: -5 gives 0, 300 gives 255, and 128 passes through.
    /// </summary>
    [Serializable()]
    internal class ae : FSharpFunc<int, int>
    {
      internal ae()
      {
      }
      public override int Invoke(int n)
      {
        int result;
        result = n < 0 ? 0 : n > 255 ? 255 : n;
        return result;
      }
    }


    /// <summary>
    /// Adds m/16 of each channel of c to the pixel at (x, y) and writes the result back in place,
    /// with alpha set to 255. For example, m = 7, c.R = 32 and an existing red of 250 give 32*7/16
    /// = 14, and 264 clamps to 255. The clamp is needed because FromArgb throws for channels
    /// outside 0..255.
    /// </summary>
    [Serializable()]
    internal class af : OptimizedClosures.FSharpFunc<int, int, Color, int, Unit>
    {
      public Bitmap inputbitmap;
      internal af(Bitmap inputbitmap)
      {
        this.inputbitmap = inputbitmap;
      }
      public override Unit Invoke(int x, int y, Color c, int m)
      {
        FSharpFunc<int, int> sum = new ae();
        Color bcolor = inputbitmap.GetPixel(x, y);
        inputbitmap.SetPixel(x, y, System.Drawing.Color.FromArgb(sum.Invoke(c.R * m / 16 + bcolor.R), sum.Invoke(c.G * m / 16 + bcolor.G), sum.Invoke(c.B * m / 16 + bcolor.B)));
        return null;
      }
    }



    internal partial class ad : OptimizedClosures.FSharpFunc<int, int, Color, int, Unit>
    {
      /// <summary>
      /// Same read, add m/16 of c, and write back as af, except that each channel sum is passed
      /// through ac rather than ae.
      /// </summary>
      public override Unit Invoke(int x, int y, Color c, int m)
      {
        FSharpFunc<int, int> truth = new ac();
        Color bcolor = inputbitmap.GetPixel(x, y);
        inputbitmap.SetPixel(x, y, Color.FromArgb(truth.Invoke(c.R * m / 16 + bcolor.R), truth.Invoke(c.G * m / 16 + bcolor.G), truth.Invoke(c.B * m / 16 + bcolor.B)));
        return null;
      }

    }




    
    /// <summary>
    /// Tolerant run-length encoder over a pixel list in scan order. l holds the pixels not yet
    /// consumed, px is the colour of the open run, m is its count, w is the 1-based column of the
    /// last consumed pixel, and ww is the row width. The checks run in a fixed order: end of input,
    /// then row end, then the 255 cap, then similarity. As a result a run never spans two rows and
    /// its count fits in one byte.
    /// </summary>
    [Serializable()]
    internal class at : OptimizedClosures.FSharpFunc<FSharpList<pixel>, pixel, int, int, FSharpList<code2>, FSharpList<code2>>
    {
      public int ww;
      public FSharpFunc<pixel, FSharpFunc<pixel, bool>> sensitive;
      internal at(int ww, FSharpFunc<pixel, FSharpFunc<pixel, bool>> sensitive)
      {
        this.ww = ww;
        this.sensitive = sensitive;
      }
      public override FSharpList<code2> Invoke(FSharpList<pixel> l, pixel px, int m, int w, FSharpList<code2> acc)
      {
        while (true)
        {
          if (l.IsEmpty)
          {
            return ListModule.Reverse(FSharpList<code2>.Cons(new code2(px, m), acc));
          }
          // At row end the open run is closed even if the next pixel matches, and that pixel
          // starts a new run at column 1. For example, with ww = 3 and pixels A A B B the output
          // is (A,2), (B,1), (B,1), because the two B pixels fall in different rows.
          if (w == ww)
          {
            acc = FSharpList<code2>.Cons(new code2(px, m), acc);
            px = ListModule.Head(l);
            l = ListModule.Tail(l);
            m = 1;
            w = 1;
          }
          else if (m == 255)
          {
            acc = FSharpList<code2>.Cons(new code2(px, m), acc);
            m = 0;
          }
          else if (FSharpFunc<pixel, pixel>.InvokeFast(sensitive, ListModule.Head(l), px))
          {
            l = ListModule.Tail(l);
            m = m + 1;
            w = w + 1;
          }
          else
          {
            acc = FSharpList<code2>.Cons(new code2(px, m), acc);
            px = ListModule.Head(l);
            l = ListModule.Tail(l);
            m = 1;
            w = w + 1;
          }
        }
      }



    }
    
    /// <summary>
    /// True when blue, green and red each differ by less than n. For example, with n = 10 a blue
    /// gap of 9 passes and 10 fails. n = 1 means exact equality, and n &lt;= 0 is never true.
    /// </summary>
    [Serializable()]
    internal class av : OptimizedClosures.FSharpFunc<pixel, pixel, bool>
    {
      public int n;
      internal av(int n)
      {
        this.n = n;
      }
      public override bool Invoke(pixel p1, pixel p2)
      {
        return Math.Abs(Convert.ToInt32(p1.blue) - Convert.ToInt32(p2.blue)) < n && Math.Abs(Convert.ToInt32(p1.green) - Convert.ToInt32(p2.green)) < n && Math.Abs(Convert.ToInt32(p1.red) - Convert.ToInt32(p2.red)) < n;
      }

    }

    

    
    /// <summary>
    /// Entry point for the tolerant encoder. It seeds at with the bitmap's width as the row length
    /// and ar(n) as the similarity test. The list head becomes the open run with count 1 at column
    /// 1, and the accumulator starts empty. The row cuts line up only when the list starts at a
    /// row's first pixel, and an empty list throws in ListModule.Tail or Head.
    /// </summary>
    [Serializable()]
    internal class au : OptimizedClosures.FSharpFunc<FSharpList<pixel>, int, FSharpList<code2>>
    {
      public Bitmap inputbitmap;
      internal au(Bitmap inputbitmap)
      {
        this.inputbitmap = inputbitmap;
      }
      public override FSharpList<code2> Invoke(FSharpList<pixel> list, int n)
      {
        int m = inputbitmap.Width;
        FSharpFunc<pixel, FSharpFunc<pixel, bool>> sen = new ar(n);
        FSharpFunc<FSharpList<pixel>, FSharpFunc<pixel, FSharpFunc<int, FSharpFunc<int, FSharpFunc<FSharpList<code2>, FSharpList<code2>>>>>> codesensitive = new at(m, sen);
        return FSharpFunc<FSharpList<pixel>, pixel>.InvokeFast(codesensitive, ListModule.Tail(list), ListModule.Head(list), 1, 1, FSharpList<code2>.Empty);
      }

    }
    
    /// <summary>
    /// Similarity test used by au. It checks each channel the same way av does, so any nonzero
    /// difference fails when n = 1.
    /// </summary>
    [Serializable()]
    internal class ar : OptimizedClosures.FSharpFunc<pixel, pixel, bool>
    {
      public int n;
      internal ar(int n)
      {
        this.n = n;
      }
      public override bool Invoke(pixel p1, pixel p2)
      {
        return Math.Abs(Convert.ToInt32(p1.blue) - Convert.ToInt32(p2.blue)) < n && Math.Abs(Convert.ToInt32(p1.green) - Convert.ToInt32(p2.green)) < n && Math.Abs(Convert.ToInt32(p1.red) - Convert.ToInt32(p2.red)) < n;
      }

    }

    

    
    /// <summary>
    /// Exact run-length encoder with the same loop as at but no row limit. It joins only pixels
    /// that are equal under F# generic equality. The 255 cap works the same way, so 300 equal
    /// pixels give (p,255) and then (p,45).
    /// </summary>
    [Serializable()]
    internal class ap : OptimizedClosures.FSharpFunc<FSharpList<pixel>, pixel, int, FSharpList<code2>, FSharpList<code2>>
    {
      internal ap()
      {
      }
      public override FSharpList<code2> Invoke(FSharpList<pixel> l, pixel px, int m, FSharpList<code2> acc)
      {
        while (true)
        {
          if (l.IsEmpty)
          {
            return ListModule.Reverse(FSharpList<code2>.Cons(new code2(px, m), acc));
          }
          if (m == 255)
          {
            acc = FSharpList<code2>.Cons(new code2(px, m), acc);
            m = 0;
          }
          else if (ListModule.Head(l).Equals(px, LanguagePrimitives.GenericEqualityComparer))
          {
            l = ListModule.Tail(l);
            m = m + 1;
          }
          else
          {
            acc = FSharpList<code2>.Cons(new code2(px, m), acc);
            px = ListModule.Head(l);
            l = ListModule.Tail(l);
            m = 1;
          }
        }
      }

    }

    

    /// <summary>
    /// Reads n runs from the stream, consing each one and reversing once at the end so the result
    /// comes out in file order.
    /// </summary>
    internal class ag : OptimizedClosures.FSharpFunc<int, FSharpList<code2>, FSharpList<code2>>
    {
      public BinaryReader RLEreader;
      internal ag(BinaryReader RLEreader)
      {
        this.RLEreader = RLEreader;
      }
      public override FSharpList<code2> Invoke(int n, FSharpList<code2> acc)
      {
        while (n != 0)
        {
          // C# evaluates the arguments left to right, so the bytes are read as blue, green, red,
          // then count. This matches the order in which an writes them. Each run is 4 bytes, and
          // ReadByte throws at end of stream.
          acc = FSharpList<code2>.Cons(new code2(new pixel(RLEreader.ReadByte(), RLEreader.ReadByte(), RLEreader.ReadByte()), Convert.ToInt32(RLEreader.ReadByte())), acc);
          n = n - 1;
        }
        return ListModule.Reverse(acc);
      }

    }

    /// <summary>
    /// Generic type function whose Specialize&lt;T&gt; returns an ai&lt;T&gt; repeat closure. aj
    /// uses it at pixel.
    /// </summary>
    [Serializable()]
    internal class ah : FSharpTypeFunc
    {
      internal ah()
      {
      }
      public override object Specialize<T>()
      {
        return new ai<T>(this);
      }
    }

    /// <summary>
    /// Prepends k to acc n times, so (k, 3, []) gives [k; k; k], and n = 0 returns acc unchanged.
    /// </summary>
    [Serializable()]
    internal class ai<T> : OptimizedClosures.FSharpFunc<T, int, FSharpList<T>, FSharpList<T>>
    {
      public FSharpTypeFunc typeFunc;
      internal ai(FSharpTypeFunc typeFunc)
      {
        this.typeFunc = typeFunc;
      }
      public override FSharpList<T> Invoke(T k, int n, FSharpList<T> acc)
      {
        while (n != 0)
        {
          acc = FSharpList<T>.Cons(k, acc);
          n = n - 1;
        }
        return acc;
      }
    }

    /// <summary>
    /// Expands one run into ct copies of its colour cs, starting from an empty list.
    /// </summary>
    [Serializable()]
    internal class aj : FSharpFunc<code2, FSharpList<pixel>>
    {
      internal aj()
      {
      }
      public override FSharpList<pixel> Invoke(code2 kodtemp)
      {
        FSharpTypeFunc repeat = new ah();
        return FSharpFunc<pixel, int>.InvokeFast((FSharpFunc<pixel, FSharpFunc<int, FSharpFunc<FSharpList<pixel>, FSharpList<pixel>>>>)repeat.Specialize<pixel>(), kodtemp.cs, kodtemp.ct, FSharpList<pixel>.Empty);
      }
    }

    

    
    /// <summary>
    /// Decodes a run list by prepending each run's expansion to acc and reversing once at the end.
    /// This gives scan order only because each expansion is a single repeated colour. For example,
    /// [(A,2);(B,1)] builds [A;A], then [B;A;A], which reverses to [A;A;B].
    /// </summary>
    [Serializable()]
    internal class ak : OptimizedClosures.FSharpFunc<FSharpList<code2>, FSharpList<pixel>, FSharpList<pixel>>
    {
      public FSharpFunc<code2, FSharpList<pixel>> temp;
      internal ak(FSharpFunc<code2, FSharpList<pixel>> temp)
      {
        this.temp = temp;
      }
      public override FSharpList<pixel> Invoke(FSharpList<code2> kodlist, FSharpList<pixel> acc)
      {
        while (!kodlist.IsEmpty)
        {
          acc = Ops.op_Append(temp.Invoke(ListModule.Head(kodlist)), acc);
          kodlist = ListModule.Tail(kodlist);
        }
        return ListModule.Reverse(acc);
      }

    }

    
    /// <summary>
    /// Entry point for the decoder. It pairs aj with ak and starts from an empty pixel list, so an
    /// empty run list yields an empty pixel list.
    /// </summary>
    [Serializable()]
    internal class al : FSharpFunc<FSharpList<code2>, FSharpList<pixel>>
    {
      internal al()
      {
      }
      public override FSharpList<pixel> Invoke(FSharpList<code2> code1)
      {
        FSharpFunc<code2, FSharpList<pixel>> temp = new aj();
        return FSharpFunc<FSharpList<code2>, FSharpList<pixel>>.InvokeFast(new ak(temp), code1, FSharpList<pixel>.Empty);
      }

    }

    
    /// <summary>
    /// Fills the w by h area of b in place and returns the same bitmap object. Pixels in p beyond
    /// w*h are ignored.
    /// </summary>
    [Serializable()]
    internal class am : OptimizedClosures.FSharpFunc<Bitmap, FSharpList<pixel>, int, int, Bitmap>
    {
      internal am()
      {
      }
      public override Bitmap Invoke(Bitmap b, FSharpList<pixel> p, int w, int h)
      {
        int itr = 0;
        pixel[] pixels = ListModule.ToArray(p);
        for (int i = 0; i < h; i++)
        {
          for (int j = 0; j < w; j++)
          {
            pixel ppix = ArrayModule.Get(pixels, itr);
            // FromArgb takes red first and blue last. Pixels fill the image row by row, so p must
            // hold at least w*h pixels.
            b.SetPixel(j, i, Color.FromArgb(ppix.red, ppix.green, ppix.blue));
            itr = itr + 1;
          }
        }
        return b;
      }

    }
    /// <summary>
    /// Writes one run as four bytes in the order ag reads them back. The cast keeps the low 8 bits
    /// of ct, and neither encoder produces a count above 255.
    /// </summary>
    [Serializable()]
    internal class an : FSharpFunc<code2, Unit>
    {
      public BinaryWriter writer;
      internal an(BinaryWriter writer)
      {
        this.writer = writer;
      }
      public override Unit Invoke(code2 x)
      {
        writer.Write(x.cs.blue);
        writer.Write(x.cs.green);
        writer.Write(x.cs.red);
        writer.Write((byte)x.ct);
        return null;
      }

    }
    
    /// <summary>
    /// Forwards each run unchanged to WriteColorAndCode and returns its result.
    /// </summary>
    [Serializable()]
    internal class ao : FSharpFunc<code2, Unit>
    {
      public FSharpFunc<code2, Unit> WriteColorAndCode;
      internal ao(FSharpFunc<code2, Unit> WriteColorAndCode)
      {
        this.WriteColorAndCode = WriteColorAndCode;
      }
      public override Unit Invoke(code2 x)
      {
        return WriteColorAndCode.Invoke(x);
      }

    }
    


    
    /// <summary>
    /// Entry point for the exact encoder. It seeds ap with the list head as the open run of count 1
    /// and an empty accumulator. Tail and Head throw on an empty list.
    /// </summary>
    [Serializable()]
    internal class aq : FSharpFunc<FSharpList<pixel>, FSharpList<code2>>
    {
      internal aq()
      {
      }
      public override FSharpList<code2> Invoke(FSharpList<pixel> list)
      {
        return FSharpFunc<FSharpList<pixel>, pixel>.InvokeFast(new ap(), ListModule.Tail(list), ListModule.Head(list), 1, FSharpList<code2>.Empty);
      }

    }

    
    /// <summary>
    /// Adds each pixel's channels to the starting sums bl, gr and re, then divides by m, which is
    /// fixed at construction. For example, with m = 2, starting sums of 0 and blues of 10 and 21,
    /// the blue result is 31/2 = 15. m = 0 throws DivideByZeroException, and the byte cast keeps
    /// only the low 8 bits of each quotient.
    /// </summary>
    [Serializable()]
    internal class aw : OptimizedClosures.FSharpFunc<FSharpList<pixel>, int, int, int, pixel>
    {
      public int m;
      internal aw(int m)
      {
        this.m = m;
      }
      public override pixel Invoke(FSharpList<pixel> l, int bl, int gr, int re)
      {
        while (!l.IsEmpty)
        {
          pixel head = ListModule.Head(l);
          bl = bl + Convert.ToInt32(head.blue);
          gr = gr + Convert.ToInt32(head.green);
          re = re + Convert.ToInt32(head.red);
          l = ListModule.Tail(l);
        }
        return new pixel((byte)(bl / m), (byte)(gr / m), (byte)(re / m));
      }




    }
    
    [Serializable()]
    internal partial class ax : FSharpFunc<FSharpList<pixel>, pixel>
    {
      internal ax()
      {
      }
    }
  }
}
