/*
 * Supports reading and writing a Huffman-compressed bitmap file. On the encoding side, a bit list
 * is packed into ints of at most 30 payload bits, each with a marker 1 bit in front. HufFileWriter
 * then writes a header, a colour/frequency table taken from the Huffman value, and those ints
 * through one shared BinaryWriter. On the decoding side, the reader closures read the table and
 * the ints back through one shared BinaryReader, and ChunksToBin turns the ints back into bits.
 * The reads only line up if they follow the same order and field sizes as the writes.
 */
using System;
using System.Linq;
using System.Drawing;
using System.IO;

using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Linq;
using Microsoft.FSharp.Reflection;

namespace FSharp.BMP
{
    public static partial class BitmapCompress
    {
        // Splits a bit list into chunks of 30 bits; each chunk gets a leading 1 so its leading zeros survive.
        internal partial class BinListToChunksLoop : OptimizedClosures.FSharpFunc<FSharpList<int>, int, FSharpList<int>, FSharpList<int>, FSharpList<int>>
        {
            /// <summary>
            /// Walks the bit list with k counting the bits in the current chunk. acc1 holds that
            /// chunk's bits newest-first, and acc2 holds finished chunk values newest-first. Both
            /// lists are reversed on output, so chunks and their bits come out in input order. For
            /// example, 61 input bits give chunks of 30, 30 and 1 bits.
            /// </summary>
            public override FSharpList<int> Invoke(FSharpList<int> l, int k, FSharpList<int> acc1, FSharpList<int> acc2)
            {
                while (true)
                {
                    if (l.IsEmpty)
                    {
                        if (k >= 0)
                        {
                            // The tail chunk is emitted even when acc1 is empty, so input whose
                            // length is a multiple of 30 still ends with a chunk built from the
                            // marker alone. Empty input gives one such chunk.
                            return ListModule.Reverse<int>(FSharpList<int>.Cons(BinListToInt.Invoke(FSharpList<int>.Cons(1, ListModule.Reverse<int>(acc1))), acc2));
                        }
                        return ListModule.Reverse<int>(acc2);
                    }
                    // The check runs before a bit is taken. After the 30th bit the loop goes round
                    // once more without advancing l, closes the chunk and resets k to 0.
                    if (k == 30)
                    {
                        // The 1 consed in front of the chunk is the marker that keeps leading zero
                        // bits from being lost once the chunk becomes a number. ChunksToBinLoop
                        // strips it again.
                        acc2 = FSharpList<int>.Cons(BinListToInt.Invoke(FSharpList<int>.Cons(1, ListModule.Reverse<int>(acc1))), acc2);
                        acc1 = FSharpList<int>.Empty;
                        k = 0;
                        continue;
                    }
                    acc1 = FSharpList<int>.Cons(l.Head, acc1);
                    k = k + 1;
                    l = l.Tail;
                }
            }
        }

        [Serializable]
        internal class BinListToChunks : FSharpFunc<FSharpList<int>, FSharpList<int>>
        {
            public FSharpFunc<FSharpList<int>, int> BinListToInt;

            internal BinListToChunks(FSharpFunc<FSharpList<int>, int> BinListToInt)
            {
                this.BinListToInt = BinListToInt;
            }

            public override FSharpList<int> Invoke(FSharpList<int> binlist)
            {
                // A fresh loop object is made per call, starting with k = 0 and both accumulators
                // empty.
                BinListToChunksLoop loop = new BinListToChunksLoop(BinListToInt);
                return loop.Invoke(binlist, 0, FSharpList<int>.Empty, FSharpList<int>.Empty);
            }
        }

        [Serializable]
        internal class IntToBinLoop : OptimizedClosures.FSharpFunc<int, FSharpList<int>, FSharpList<int>>
        {
            internal IntToBinLoop()
            {
            }

            /// <summary>
            /// Builds the binary form of n with the most significant bit first, by consing each low
            /// bit in front of acc. For example, 6 gives 0 then n = 3, then 1 then n = 1, then 1:
            /// the result is [1,1,0]. Zero gives [0]. Only non-negative n is handled, because for a
            /// negative odd n, n % 2 is -1 in C# and the final branch raises.
            /// </summary>
            public override FSharpList<int> Invoke(int n, FSharpList<int> acc)
            {
                while (true)
                {
                    if (n == 0)
                    {
                        return FSharpList<int>.Cons(0, acc);
                    }
                    if (n == 1)
                    {
                        return FSharpList<int>.Cons(1, acc);
                    }
                    if (n % 2 == 0)
                    {
                        acc = FSharpList<int>.Cons(0, acc);
                        n = n / 2;
                    }
                    else if (n % 2 == 1)
                    {
                        acc = FSharpList<int>.Cons(1, acc);
                        n = (n - 1) / 2;
                    }
                    else
                    {
                        return Operators.FailWith<FSharpList<int>>("Cannot happen this!");
                    }
                }
            }
        }

        [Serializable]
        internal class IntToBinFunc : FSharpFunc<int, FSharpList<int>>
        {
            internal IntToBinFunc()
            {
            }

            public override FSharpList<int> Invoke(int n)
            {
                IntToBinLoop loop = new IntToBinLoop();
                return loop.Invoke(n, FSharpList<int>.Empty);
            }
        }

        [Serializable]
        internal class EncodeLoop : OptimizedClosures.FSharpFunc<FSharpList<pixel>, FSharpList<code1>, FSharpList<code1>>
        {
            public Huffman h;

            internal EncodeLoop(Huffman h)
            {
                this.h = h;
            }

            /// <summary>
            /// Each pixel is consed in front, so the returned list is in the reverse order of the
            /// input pixels.
            /// </summary>
            public override FSharpList<code1> Invoke(FSharpList<pixel> pixels, FSharpList<code1> acc)
            {
                while (!pixels.IsEmpty)
                {
                    pixel current = pixels.Head;
                    // Each code1 pairs the pixel with its code from h.encodeOne, looked up in
                    // h.huffmanCodeTable.
                    acc = FSharpList<code1>.Cons(new code1(current, h.encodeOne<int>(current, h.huffmanCodeTable)), acc);
                    pixels = pixels.Tail;
                }
                return acc;
            }
        }

        [Serializable]
        internal class EncodeAll : FSharpFunc<Huffman, FSharpList<code1>>
        {
            internal EncodeAll()
            {
            }

            public override FSharpList<code1> Invoke(Huffman h)
            {
                EncodeLoop loop = new EncodeLoop(h);
                return loop.Invoke(h.list, FSharpList<code1>.Empty);
            }
        }

        [Serializable]
        internal class PixelEquals : FSharpFunc<pixel, bool>
        {
            public pixel p;

            internal PixelEquals(pixel p)
            {
                this.p = p;
            }

            public override bool Invoke(pixel x)
            {
                // Uses F# structural equality, so pixels match by their field values rather than
                // by reference.
                return x.Equals((object)p, LanguagePrimitives.GenericEqualityComparer);
            }
        }

        [Serializable]
        internal class PixelIndex : FSharpFunc<pixel, int>
        {
            public Huffman h;

            internal PixelIndex(Huffman h)
            {
                this.h = h;
            }

            public override int Invoke(pixel p)
            {
                // Does a linear search of h.list and returns the first matching position, so with
                // duplicates the earliest one wins. ListModule.FindIndex raises an exception if no
                // element matches.
                return ListModule.FindIndex<pixel>(new PixelEquals(p), h.list);
            }
        }

        [Serializable]
        internal class ColorAndFreqWriter : FSharpFunc<pixel, Unit>
        {
            public Huffman h;
            public BinaryWriter writer;

            internal ColorAndFreqWriter(Huffman h, BinaryWriter writer)
            {
                this.h = h;
                this.writer = writer;
            }

            public override Unit Invoke(pixel p)
            {
                // The frequency for p is found by position: the index of p in h.list is used to
                // index h.flist. Both lists must therefore be aligned element by element. The
                // lookup costs a scan of each list per pixel.
                FSharpFunc<pixel, int> indexOf = new PixelIndex(h);
                // The three colour values are written before the frequency. CodeTableReader reads
                // them back as three single bytes followed by an Int32.
                writer.Write(p.blue);
                writer.Write(p.green);
                writer.Write(p.red);
                writer.Write(h.flist[indexOf.Invoke(p)]);
                return null;
            }
        }

        [Serializable]
        internal class WriteEachColorAndFreq : FSharpFunc<pixel, Unit>
        {
            public FSharpFunc<pixel, Unit> WriteColorAndFreq;

            internal WriteEachColorAndFreq(FSharpFunc<pixel, Unit> WriteColorAndFreq)
            {
                this.WriteColorAndFreq = WriteColorAndFreq;
            }

            public override Unit Invoke(pixel x)
            {
                return WriteColorAndFreq.Invoke(x);
            }
        }

        [Serializable]
        internal class IntWriter : FSharpFunc<int, Unit>
        {
            public BinaryWriter writer;

            internal IntWriter(BinaryWriter writer)
            {
                this.writer = writer;
            }

            public override Unit Invoke(int x)
            {
                writer.Write(x);
                return null;
            }
        }

        [Serializable]
        internal class HufFileWriter : OptimizedClosures.FSharpFunc<FSharpList<int>, FSharpList<pixel>, Bitmap, Huffman, string, Unit>
        {
            internal HufFileWriter()
            {
            }

            public override Unit Invoke(FSharpList<int> l, FSharpList<pixel> l2, Bitmap inputbitmap, Huffman h, string filename)
            {
                // FileMode.Create replaces any existing file of that name.
                FileStream stream = new FileStream(filename, FileMode.Create, FileAccess.ReadWrite);
                BinaryWriter writer = new BinaryWriter(stream);
                try
                {
                    // Each char goes through the writer's encoding. With the default UTF-8, each
                    // of these ASCII letters takes one byte.
                    writer.Write('H');
                    writer.Write('U');
                    writer.Write('F');
                    writer.Write(inputbitmap.Width);
                    writer.Write(inputbitmap.Height);
                    // The table-entry count written here is l2's length, and the int count is l's
                    // length. A reader uses these to decide how many table entries and ints to
                    // read.
                    writer.Write(l2.Length);
                    writer.Write(l.Length);
                    FSharpFunc<pixel, Unit> writeColorAndFreq = new ColorAndFreqWriter(h, writer);
                    // Map is used only for its side effect of writing. The resulting list of units
                    // is discarded.
                    ListModule.Map<pixel, Unit>(new WriteEachColorAndFreq(writeColorAndFreq), h.list);
                    ListModule.Map<int, Unit>(new IntWriter(writer), l);
                }
                finally
                {
                    // Closing the BinaryWriter flushes it and also closes the FileStream beneath
                    // it, on both normal and exceptional exit.
                    writer.Close();
                }
                return null;
            }
        }

        internal class CodeTableReader : OptimizedClosures.FSharpFunc<int, FSharpList<code2>, FSharpList<code2>>
        {
            public BinaryReader hufreader;

            internal CodeTableReader(BinaryReader hufreader)
            {
                this.hufreader = hufreader;
            }

            public override FSharpList<code2> Invoke(int n, FSharpList<code2> acc)
            {
                while (n != 0)
                {
                    // C# evaluates arguments left to right, so the three ReadByte calls fill the
                    // pixel constructor's parameters in stream order, followed by the Int32.
                    acc = FSharpList<code2>.Cons(new code2(new pixel(hufreader.ReadByte(), hufreader.ReadByte(), hufreader.ReadByte()), hufreader.ReadInt32()), acc);
                    n = n - 1;
                }
                // Entries were consed newest-first, so reversing restores the order in which they
                // appear in the file. With n = 0 the result is an empty list.
                return ListModule.Reverse<code2>(acc);
            }
        }

        [Serializable]
        internal class CodesToPixels : OptimizedClosures.FSharpFunc<FSharpList<code2>, FSharpList<pixel>, FSharpList<pixel>>
        {
            internal CodesToPixels()
            {
            }

            /// <summary>
            /// Extracts the cs field of each entry. The final reverse keeps the same order as the
            /// input list.
            /// </summary>
            public override FSharpList<pixel> Invoke(FSharpList<code2> l, FSharpList<pixel> acc)
            {
                while (!l.IsEmpty)
                {
                    acc = FSharpList<pixel>.Cons(l.Head.cs, acc);
                    l = l.Tail;
                }
                return ListModule.Reverse<pixel>(acc);
            }
        }

        [Serializable]
        internal class CodesToFrequencies : OptimizedClosures.FSharpFunc<FSharpList<code2>, FSharpList<int>, FSharpList<int>>
        {
            internal CodesToFrequencies()
            {
            }

            /// <summary>
            /// Extracts the ct field of each entry in order, giving a list that lines up by
            /// position with the pixels from CodesToPixels.
            /// </summary>
            public override FSharpList<int> Invoke(FSharpList<code2> l, FSharpList<int> acc)
            {
                while (!l.IsEmpty)
                {
                    acc = FSharpList<int>.Cons(l.Head.ct, acc);
                    l = l.Tail;
                }
                return ListModule.Reverse<int>(acc);
            }
        }

        internal class IntReader : OptimizedClosures.FSharpFunc<int, FSharpList<int>, FSharpList<int>>
        {
            public BinaryReader hufreader;

            internal IntReader(BinaryReader hufreader)
            {
                this.hufreader = hufreader;
            }

            /// <summary>
            /// Reads b little-endian Int32 values and returns them in file order.
            /// </summary>
            public override FSharpList<int> Invoke(int b, FSharpList<int> acc)
            {
                while (b != 0)
                {
                    acc = FSharpList<int>.Cons(hufreader.ReadInt32(), acc);
                    b = b - 1;
                }
                return ListModule.Reverse<int>(acc);
            }
        }

        [Serializable]
        internal class DecodeIntToBinLoop : OptimizedClosures.FSharpFunc<int, FSharpList<int>, FSharpList<int>>
        {
            internal DecodeIntToBinLoop()
            {
            }

            /// <summary>
            /// Same result as IntToBinLoop for non-negative n. For odd n, integer division n / 2
            /// truncates to the same value as (n - 1) / 2.
            /// </summary>
            public override FSharpList<int> Invoke(int n, FSharpList<int> acc)
            {
                while (true)
                {
                    if (n == 0)
                    {
                        return FSharpList<int>.Cons(0, acc);
                    }
                    if (n == 1)
                    {
                        return FSharpList<int>.Cons(1, acc);
                    }
                    if (n % 2 == 0)
                    {
                        acc = FSharpList<int>.Cons(0, acc);
                        n = n / 2;
                    }
                    else if (n % 2 == 1)
                    {
                        acc = FSharpList<int>.Cons(1, acc);
                        n = n / 2;
                    }
                    else
                    {
                        return Operators.FailWith<FSharpList<int>>("Cannot happen this!");
                    }
                }
            }
        }

        [Serializable]
        internal class DecodeIntToBinFunc : FSharpFunc<int, FSharpList<int>>
        {
            internal DecodeIntToBinFunc()
            {
            }

            public override FSharpList<int> Invoke(int n)
            {
                DecodeIntToBinLoop loop = new DecodeIntToBinLoop();
                return loop.Invoke(n, FSharpList<int>.Empty);
            }
        }

        [Serializable]
        internal class ChunksToBinLoop : OptimizedClosures.FSharpFunc<FSharpList<int>, FSharpList<int>, FSharpList<int>>
        {
            public FSharpFunc<int, FSharpList<int>> IntToBin;

            internal ChunksToBinLoop(FSharpFunc<int, FSharpList<int>> IntToBin)
            {
                this.IntToBin = IntToBin;
            }

            /// <summary>
            /// Each chunk is expanded with IntToBin. Tail removes the leading marker 1; for
            /// example, 9 gives [1,0,0,1] and then [0,0,1]. Each chunk's bits are placed in front
            /// of those already gathered, so the last chunk in the list supplies the first bits of
            /// the result.
            /// </summary>
            public override FSharpList<int> Invoke(FSharpList<int> list, FSharpList<int> acc)
            {
                while (!list.IsEmpty)
                {
                    // op_Append copies the new bits, so each step costs time proportional to that
                    // chunk's length rather than to acc.
                    acc = Operators.op_Append<int>(ListModule.Tail<int>(IntToBin.Invoke(list.Head)), acc);
                    list = list.Tail;
                }
                return acc;
            }
        }

        [Serializable]
        internal class ChunksToBin : FSharpFunc<FSharpList<int>, FSharpList<int>>
        {
            public FSharpFunc<int, FSharpList<int>> IntToBin;

            internal ChunksToBin(FSharpFunc<int, FSharpList<int>> IntToBin)
            {
                this.IntToBin = IntToBin;
            }

            public override FSharpList<int> Invoke(FSharpList<int> l)
            {
                ChunksToBinLoop loop = new ChunksToBinLoop(IntToBin);
                return loop.Invoke(l, FSharpList<int>.Empty);
            }
        }
    }
}
