/*
 * Reduces and smooths the colours of System.Drawing bitmaps, and rebuilds a bitmap from a
 * run-length coded file, using F# core lists and function objects. Most filters share
 * nearestColor, which rounds each channel to a multiple of sens; GreyScale and BlackAndWhite
 * average the channels instead. ColorDecrease, GreyScale and BlackAndWhite rewrite the bitmap
 * passed in. ColorDecrease2, Dithering and the Mix methods return a new bitmap and leave their
 * input as it was. Pixels are read either straight from the bitmap or through toArr2Dpixel, whose
 * array is indexed [y,x]. RLEdecode checks the header, reads the codes, expands them to a pixel
 * list and writes that list into a new bitmap.
 */
using System;
using System.Drawing;
using System.IO;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace FSharp.BMP {
public static partial class BitmapCompress {//top level let bindings go in static class to be accessed like normal functions in C#
    /// <summary>
    /// The result has Height rows and Width columns, so callers index it as array[y,x], as
    /// ColorDecrease2 and Dither do.
    /// </summary>
    public static pixel[,] toArr2Dpixel(Bitmap image) {
        // The F# initializer is called as (row, column), so the array is indexed [y,x]; o swaps
        // the order back for GetPixel and hands the channels to pixel in (b, g, r) order.
        return Microsoft.FSharp.Collections.Array2DModule.Initialize<pixel>(image.Height, image.Width, new o(image));
    }
    /// <summary>
    /// Yields lazily in row-major order: dimension 0 is the outer loop, so a [y,x] array from
    /// toArr2Dpixel is walked row by row, left to right and top row first. An empty array yields
    /// nothing.
    /// </summary>
    public static System.Collections.Generic.IEnumerable<a> Array2DtoSeq<a>(a[,] arr) {
        for (int h = 0; h <= arr.GetLength(0) - 1; ++h) {
            for (int w = 0; w <= arr.GetLength(1) - 1; ++w) {
                yield return arr[h,w];
            }
        }
    }
    partial class FSharpListOperation<T> : OptimizedClosures.FSharpFunc<FSharpList<T>, T, FSharpList<T>>
    {
        /// <summary>
        /// Fold step that puts each arriving element in front of the accumulated list, so the
        /// finished list runs newest first.
        /// </summary>
        public override FSharpList<T> Invoke(FSharpList<T> L, T b) {
            return FSharpList<T>.Cons(b,L);
        }
    }
    /// <summary>
    /// Because each element is consed onto the front, the list comes out in reverse row-major
    /// order.
    /// </summary>
    public static FSharpList<a> Array2DtoList<a>(a[,] arr2d) {//convert to list
        FSharpListOperation<a> operator_ = new FSharpListOperation<a>();
        return Microsoft.FSharp.Collections.SeqModule.Fold<a,Microsoft.FSharp.Collections.FSharpList<a>>(operator_,Microsoft.FSharp.Collections.FSharpList<a>.Empty,Array2DtoSeq<a>(arr2d));
    }
    /// <summary>
    /// The image's pixels in row order, first pixel first: pixel (x, y) is at index y*width+x.
    /// </summary>
    public static FSharpList<pixel> pixelListFromImage(Bitmap image) {
        // The reverse undoes the newest-first order of Array2DtoList. For rows [a,b] and [c,d],
        // the fold gives [d;c;b;a] and this gives [a;b;c;d].
        return ListModule.Reverse<pixel>(Array2DtoList<pixel>(toArr2Dpixel(image)));
    }
    /// <summary>
    /// Rounds each channel to the nearest multiple of sens. For example, sens=51 and R=100 give
    /// 100/51≈1.96, which rounds to 2, so the channel becomes 102. Math.Round sends halves to the
    /// even neighbour, so with sens=50 both 75 and 125 become 100.
    /// </summary>
    public static Color nearestColor(Color c, int sens) {
        FSharpFunc<int,int> truncate = new t(sens);
        // trunc*sens is the value a channel of 255 rounds to, and it is the largest any channel
        // can reach, since rounding c/sens never exceeds rounding 255/sens.
        double trunc = Math.Round(255.0 / sens);
        // Rounding 255/sens and scaling back can pass 255, e.g. sens=2 gives 128*2=256, so in
        // this branch t takes sens off a channel value above 255; sens=0 divides by zero.
        if (((int)(trunc)*sens) > 0xff) { //edge case
            return Color.FromArgb(truncate.Invoke((int)(Math.Round((double)c.R / sens))*sens), truncate.Invoke((int)(Math.Round((double)c.G / sens))*sens), truncate.Invoke((int)(Math.Round((double)c.B / sens))*sens));
        }
        // This is reached only when that top level fits in 0..255, so Color.FromArgb gets in-range
        // channels; for example, sens=3 gives 85*3=255.
        return Color.FromArgb((int)(Math.Round((double)c.R / sens)) * sens, (int)(Math.Round((double)c.G / sens)) * sens, (int)(Math.Round((double)c.B / sens)) * sens);
    }
    /// <summary>
    /// Same quantisation for a pixel value: its red, green and blue are first packed into a Color.
    /// </summary>
    public static Color getNearestOfPixel(pixel p, int sens) {
        return nearestColor(Color.FromArgb(p.red, p.green, p.blue), sens);
    }
    /// <summary>
    /// Leaves inputbitmap unchanged and writes the quantised colours into a fresh bitmap of the
    /// same size. The array is indexed [row, column], hence array[s,i] for pixel (i,s).
    /// </summary>
    public static Bitmap ColorDecrease2(Bitmap inputbitmap, int sens) {
        pixel[,] array = toArr2Dpixel(inputbitmap);
        Bitmap outputbitmap = new Bitmap(inputbitmap.Width, inputbitmap.Height);

        for (int s = 0; s <= inputbitmap.Height - 1; ++s) {
            for (int i = 0; i <= inputbitmap.Width - 1; ++i) {
                outputbitmap.SetPixel(i,s,getNearestOfPixel(array[s,i],sens));
            }
        }
        return outputbitmap;
    }
    /// <summary>
    /// Quantises in place: the bitmap passed in is altered and the same object is returned, so a
    /// caller that needs the original must copy it first.
    /// </summary>
    public static Bitmap ColorDecrease(Bitmap inputbitmap, int sens) {
        for (int h = 0; h <= inputbitmap.Height - 1; ++h) {
            for (int u = 0; u <= inputbitmap.Width - 1; ++u) {
                Color a = inputbitmap.GetPixel(u,h);
                inputbitmap.SetPixel(u,h,nearestColor(a,sens));
            }
        }
        return inputbitmap;
    }
    /// <summary>
    /// Replaces each pixel in place by the integer mean of its channels. For example, R=10, G=20,
    /// B=31 give 61/3=20 in all three.
    /// </summary>
    public static Bitmap GreyScale(Bitmap inputbitmap) {
        for (int h = 0; h <= inputbitmap.Height - 1; ++h) {
            for (int u = 0; u <= inputbitmap.Width - 1; ++u) {
                byte R = inputbitmap.GetPixel(u,h).R;
                byte G = inputbitmap.GetPixel(u,h).G;
                byte B = inputbitmap.GetPixel(u,h).B;
                int fill = (R+G+B)/3;
                inputbitmap.SetPixel(u,h,Color.FromArgb(fill,fill,fill));
            }
        }
        return inputbitmap;
    }
    public static Bitmap BlackAndWhite(Bitmap inputbitmap) {
        for (int h = 0; h <= inputbitmap.Height - 1; ++h) {
            for (int u = 0; u <= inputbitmap.Width - 1; ++u) {
                byte R = inputbitmap.GetPixel(u,h).R;
                byte G = inputbitmap.GetPixel(u,h).G;
                byte B = inputbitmap.GetPixel(u,h).B;
                // Integer division sends any mean below 128 to 0 and any mean from 128 to 255 to
                // 255. For example, mean 127 gives 0*255=0 and mean 200 gives 1*255=255.
                int fill = (R+G+B)/3/128*255;
                inputbitmap.SetPixel(u,h,Color.FromArgb(fill,fill,fill));
            }
        }
        return inputbitmap;
    }
    /// <summary>
    /// Builds a Dither closure holding sens and applies it once to the input.
    /// </summary>
    public static Bitmap Dithering(Bitmap inputbitmap, int sens) {
        FSharpFunc<Bitmap,Bitmap> mix = new ImplementationStuff.Dither(sens);
        return mix.Invoke(inputbitmap);
    }
    /// <summary>
    /// Works on a copy of b. The loops start at 1, so a block centre always has a left and an upper
    /// neighbour. Centres sit where both coordinates are multiples of 3, so the 3x3 areas never
    /// overlap, and the bounds keep the right and lower neighbours inside the image.
    /// </summary>
    public static Bitmap MixCenter3(Bitmap b, int sens) {
        Bitmap x = new Bitmap(b);
        for (int i = 1; i <= x.Width - 1; ++i) {
            for (int s = 1; s <= x.Height - 1; ++s) {
                Color a = x.GetPixel(i,s);
                x.SetPixel(i,s,nearestColor(a,sens));
                if (i < x.Width-2 && s < x.Height-2 && s%3==0 && i%3==0) {
                    int newR = (x.GetPixel(i-1,s-1).R+x.GetPixel(i-1,s).R+x.GetPixel(i-1,s+1).R+x.GetPixel(i,s-1).R+x.GetPixel(i,s).R+x.GetPixel(i,s+1).R+x.GetPixel(i+1,s-1).R+x.GetPixel(i+1,s).R+x.GetPixel(i+1,s+1).R)/9;
                    int newG = (x.GetPixel(i-1,s-1).G+x.GetPixel(i-1,s).G+x.GetPixel(i-1,s+1).G+x.GetPixel(i,s-1).G+x.GetPixel(i,s).G+x.GetPixel(i,s+1).G+x.GetPixel(i+1,s-1).G+x.GetPixel(i+1,s).G+x.GetPixel(i+1,s+1).G)/9;
                    int newB = (x.GetPixel(i-1,s-1).B+x.GetPixel(i-1,s).B+x.GetPixel(i-1,s+1).B+x.GetPixel(i,s-1).B+x.GetPixel(i,s).B+x.GetPixel(i,s+1).B+x.GetPixel(i+1,s-1).B+x.GetPixel(i+1,s).B+x.GetPixel(i+1,s+1).B)/9;
                    Color NEW = Color.FromArgb(newR,newG,newB);
                    Color c = nearestColor(NEW,sens);

                    // Each neighbour gets its own fixed offset plus a ninth of the centre colour;
                    // a default colour is written when all channels fall below 0 together, white
                    // when all pass 255, and otherwise each channel is clamped into 0..255.
                    Func<int, int, Color, int, int> update = (myx,myy,newcol,myadjustment)=>
                        {
                            // Each channel gets the neighbour's offset plus a ninth of the centre.
                            // For example, a centre R of 90 with offset +2 gives 2+10=12, so a
                            // neighbour with R=200 becomes 212.
                            int r = myadjustment + (int)Math.Round(newcol.R /9.0);
                            int g = myadjustment + (int)Math.Round(newcol.G /9.0);
                            int bl = myadjustment + (int)Math.Round(newcol.B /9.0);
                            int nr = x.GetPixel(myx,myy).R + r;
                            int ng = x.GetPixel(myx,myy).G + g;
                            int nb = x.GetPixel(myx,myy).B + bl;
                            // new Color() is System.Drawing's empty colour, with alpha and every
                            // channel zero.
                            Color replacement = new Color();
                            FSharpFunc<int,int> normalizeRGB = new ae();
                            if (nr < 0 && ng < 0 && nb < 0) {
                                x.SetPixel(myx,myy,replacement);
                            } else if (nr > 255 && ng > 255 && nb > 255) {
                                x.SetPixel(myx,myy,Color.FromArgb(255,255,255));
                            } else {
                                x.SetPixel(myx,myy,Color.FromArgb(normalizeRGB.Invoke(nr),normalizeRGB.Invoke(ng),normalizeRGB.Invoke(nb)));
                            }
                            return 0;
                        };
                    // current is read once before any update, so all nine updates use the same
                    // centre colour, even though the first one changes the centre itself.
                    Color current = x.GetPixel(i,s);
                    update(i,s,current,-4);
                    update(i-1,s-1,current,-1);
                    update(i-1,s,current,+2);
                    update(i-1,s+1,current,-2);
                    update(i,s-1,current,+1);
                    update(i,s+1,current,+2);
                    update(i+1,s-1,current,-1);
                    update(i+1,s,current,+2);
                    update(i+1,s+1,current,-1);
                }

            }
        }
        // The neighbour updates move pixels off the sens levels, and pixels left of a block are
        // not visited again by the first loop. This pass therefore quantises every pixel,
        // including row 0 and column 0, which the first loop skips.
        for (int ii = 0; ii <= x.Width - 1; ++ii) {
            for (int s = 0; s <= x.Height - 1; ++s) {
                x.SetPixel(ii,s,nearestColor(x.GetPixel(ii,s),sens));
            }
        }
        return x;
    }
    /// <summary>
    /// Blocks are 2x2 with their top-left at even coordinates, so they tile the image without
    /// overlap, and the bounds keep the right and lower pixels inside.
    /// </summary>
    public static Bitmap MixCorner2(Bitmap b, int sens) {
        //give original image to prevent multiple mixings on a pixel
        Bitmap x = new Bitmap(b);
        for (int i = 0; i <= x.Width - 1; ++i) {
            for (int s = 0; s <= x.Height - 1; ++s) {
                x.SetPixel(i,s,nearestColor(x.GetPixel(i,s),sens));
                if (i < x.Width-1 && s < x.Height-1 && s%2==0 && i%2==0) {
                    Color i_ = Color.FromArgb(((x.GetPixel(i,s).R)+(x.GetPixel(i,s+1).R))/2,((x.GetPixel(i,s).G)+(x.GetPixel(i,s+1).G))/2,((x.GetPixel(i,s).B)+(x.GetPixel(i,s+1).B))/2);

                    Color c = nearestColor(i_,sens);
                    Func<int, int, Color, int, int> update = (myx,myy,newcol,myadjustment)=>
                        {
                            // For example, a centre R of 100 gives a quarter of 25. The offset -3
                            // then adds 22 to the top-left, taking it from 100 to 122, and the
                            // offset +5 adds 30 to the lower pixels.
                            int r = myadjustment + (int)Math.Round(newcol.R /4.0);
                            int g = myadjustment + (int)Math.Round(newcol.G /4.0);
                            int bl = myadjustment + (int)Math.Round(newcol.B /4.0);
                            int nr = x.GetPixel(myx,myy).R + r;
                            int ng = x.GetPixel(myx,myy).G + g;
                            int nb = x.GetPixel(myx,myy).B + bl;
                            FSharpFunc<int,int> normalizeRGB = new aa();
                            // Channels that leave 0..255 on their own are clamped.
                            if (nr < 0 && ng < 0 && nb < 0) {
                                x.SetPixel(myx,myy,Color.FromArgb(0,0,0));
                            } else {
                                x.SetPixel(myx,myy,Color.FromArgb(normalizeRGB.Invoke(nr),normalizeRGB.Invoke(ng),normalizeRGB.Invoke(nb)));
                            }        
                            return 0;
                        };
                    Color current = x.GetPixel(i,s);
                    update(i,s,current,-3);
                    update(i,s+1,current,+5);
                    update(i+1,s,current,-3);
                    update(i+1,s+1,current,+5);
                    // Only the top-left is quantised again here. The other three block pixels lie
                    // below or to the right, so the loop reaches them later and quantises them in
                    // its first step.
                    x.SetPixel(i,s,nearestColor(x.GetPixel(i,s),sens));
                }
            }
        }
        return x;
    }
    /// <summary>
    /// 3x3 blocks start where both coordinates are multiples of 4, which leaves one column and one
    /// row between blocks that no mixing touches. The bounds keep i+2 and s+2 inside the image.
    /// </summary>
    public static Bitmap MixCorner3(Bitmap b, int sens) {
        Bitmap x = new Bitmap(b);
        for (int i = 0; i <= x.Width - 1; ++i) {
            for (int s = 0; s <= x.Height - 1; ++s) {
                x.SetPixel(i,s,nearestColor(x.GetPixel(i,s),sens));
                if (i < x.Width-3 && s < x.Height-3 && s%4==0 && i%4==0) {
                    int newR = (x.GetPixel(i,s).R+x.GetPixel(i,s+1).R+x.GetPixel(i,s+2).R+x.GetPixel(i+1,s).R+x.GetPixel(i+1,s+1).R+x.GetPixel(i+1,s+2).R+x.GetPixel(i+2,s).R+x.GetPixel(i+2,s+1).R+x.GetPixel(i+2,s+2).R)/9;
                    int newG = (x.GetPixel(i,s).G+x.GetPixel(i,s+1).G+x.GetPixel(i,s+2).G+x.GetPixel(i+1,s).G+x.GetPixel(i+1,s+1).G+x.GetPixel(i+1,s+2).G+x.GetPixel(i+2,s).G+x.GetPixel(i+2,s+1).G+x.GetPixel(i+2,s+2).G)/9;
                    int newB = (x.GetPixel(i,s).B+x.GetPixel(i,s+1).B+x.GetPixel(i,s+2).B+x.GetPixel(i+1,s).B+x.GetPixel(i+1,s+1).B+x.GetPixel(i+1,s+2).B+x.GetPixel(i+2,s).B+x.GetPixel(i+2,s+1).B+x.GetPixel(i+2,s+2).B)/9;
                    Color NEW = Color.FromArgb(newR,newG,newB);
                    Color c = nearestColor(NEW,sens);

                    Func<int, int, Color, int, int> update = (myx,myy,newcol,myadjustment)=>
                        {
                            // For example, a centre R of 90 gives a ninth of 10, so the offset +3
                            // on the middle pixel adds 13 and the offset -2 adds 8.
                            int r = myadjustment + (int)Math.Round(newcol.R /9.0);
                            int g = myadjustment + (int)Math.Round(newcol.G /9.0);
                            int bl = myadjustment + (int)Math.Round(newcol.B /9.0);
                            int nr = x.GetPixel(myx,myy).R + r;
                            int ng = x.GetPixel(myx,myy).G + g;
                            int nb = x.GetPixel(myx,myy).B + bl;
                            FSharpFunc<int,int> normalizeRGB = new ac();
                            // Black or white is written when every channel overflows in the
                            // direction the offset pushes; otherwise each channel is clamped.
                            if (nr <= 0 && ng <= 0 && nb <= 0 && myadjustment<0) {
                                x.SetPixel(myx,myy,Color.FromArgb(0,0,0));
                            } else if (nr >= 255 && ng >= 255 && nb >= 255 && myadjustment>0) {
                                x.SetPixel(myx,myy,Color.FromArgb(255,255,255));
                            } else {
                                x.SetPixel(myx,myy,Color.FromArgb(normalizeRGB.Invoke(nr),normalizeRGB.Invoke(ng),normalizeRGB.Invoke(nb)));
                            }
                            return 0;
                        };

                    // current is taken before any update, so all nine updates use the same colour
                    // even after the top-left it was read from is changed first.
                    Color current = x.GetPixel(i,s);
                    update(i,s,current,+1);
                    update(i,s+1,current,-2);
                    update(i,s+2,current,+2);
                    update(i+1,s,current,-2);
                    update(i+1,s+1,current,+3);
                    update(i+1,s+2,current,-1);
                    update(i+2,s,current,+2);
                    update(i+2,s+1,current,-1);
                    update(i+2,s+2,current,+1);
                    // The other eight block pixels lie below or to the right, so the loop reaches
                    // them later and quantises them; only the top-left needs it here.
                    x.SetPixel(i,s,nearestColor(x.GetPixel(i,s),sens));
                }
            }
        }
        return x;
        }
    /// <summary>
    /// Reads three characters, which are not checked, then width, height and the code count as
    /// 32-bit integers, then the codes. Bad headers and data that decode to too few pixels raise
    /// InvalidDataException.
    /// </summary>
    public static Bitmap RLEdecode(string filename) {
        FileStream fs = new FileStream(filename,FileMode.Open,FileAccess.Read);//open file stream
        BinaryReader br = new BinaryReader(fs);//read the binary data from fsread
        Char[] MyChars = br.ReadChars(3);//reads first 3 elements into array
        int width = br.ReadInt32();
        int height = br.ReadInt32();
        int modds = br.ReadInt32();
        // Each code takes four bytes (blue, green, red, count), so more codes than a quarter of
        // the remaining bytes cannot be read; zero codes passes and is caught later by the
        // pixel-count check.
        if (width <= 0 || height <= 0 || modds < 0 || modds > (fs.Length - fs.Position) / 4) {//each code is four bytes
            br.Close();
            throw new InvalidDataException("Invalid RLE image header.");
        }
        FSharpList<code2> wrle = FSharpList<code2>.Empty;
        FSharpFunc<int, FSharpFunc<FSharpList<code2>, FSharpList<code2>>> readcode2 = new ag(br);
        // ag returns the codes in file order.
        wrle = FSharpFunc<int, FSharpList<code2>>.InvokeFast<FSharpList<code2>>(readcode2, modds, FSharpList<code2>.Empty);
        br.Close();//close streams
        FSharpFunc<FSharpList<code2>, FSharpList<pixel>> RLEtoPixels = new al();
        FSharpList<pixel> decodedPixels = RLEtoPixels.Invoke(wrle);
        // The header check only bounds the code count by bytes left, so a stream can still decode
        // to fewer pixels than width*height; this check stops am from running off the end of the
        // list.
        if (decodedPixels.Length < (long)width * height) {
            throw new InvalidDataException("RLE image data does not cover the declared size.");
        }
        Bitmap outputImage = new Bitmap(width, height);
        FSharpFunc<Bitmap,FSharpFunc<FSharpList<pixel>,FSharpFunc<int,FSharpFunc<int,Bitmap>>>> k = new am();
        return FSharpFunc<Bitmap, FSharpList<pixel>>.InvokeFast<int,int,Bitmap>(k, outputImage, decodedPixels,width,height);//return using arg1 = outputImage, arg2 = decoded pixel list, width height
    }
}
}

namespace FSharp.BMP {
using static FSharp.BMP.BitmapCompress;

/// <summary>
/// Closure classes derived from FSharpFunc so that F# library functions can call them; those that
/// need settings keep them in fields set by the constructor.
/// </summary>
public static class ImplementationStuff {
    public class PixelOf : OptimizedClosures.FSharpFunc<int,int,pixel> {
        Bitmap pic;
        public PixelOf(Bitmap image) {
            this.pic=image;
        }
        /// <summary>
        /// Arguments arrive as (row, column), matching Array2D initialisation with Height first,
        /// and are swapped for GetPixel(x,y). The channels go to pixel in red, green, blue order.
        /// </summary>
        public override pixel Invoke(int y,int x) {
            return new pixel(pic.GetPixel(x,y).R,pic.GetPixel(x,y).G,pic.GetPixel(x,y).B);
        }
    }
    public class Truncate : FSharpFunc<int,int> {
        int sens;
        public Truncate(int sens) {
            this.sens=sens;
        }
        /// <summary>
        /// Rounds x to the nearest multiple of sens. For example, sens=50 and x=130 give 2.6, which
        /// rounds to 3, so the result is 150; halves round to even, so x=125 gives 100.
        /// </summary>
        public override int Invoke(int x) {
            return (int)(Math.Round((double)x/sens))*sens;
        }
    }
    public class Dither : FSharpFunc<Bitmap,Bitmap> {
        int sens;
        public Dither(int sens) {
            this.sens=sens;
        }
        /// <summary>
        /// Each 2x2 block whose top-left has even coordinates gets one colour, the quantised mean
        /// of its four pixels; for example, reds 10, 20, 30 and 40 average to 25 before quantising.
        /// With an odd width such as 5, the block test fails at x=4 and the second branch copies
        /// column 4 unchanged; the same holds for the last row when the height is odd.
        /// </summary>
        public override Bitmap Invoke(Bitmap inputbitmap) {
            Bitmap outputbitmap = new Bitmap(inputbitmap.Width,inputbitmap.Height);
            pixel[,] pixelarray = toArr2Dpixel(inputbitmap);
            for (int y=0;y<=inputbitmap.Height-1;++y) {
                for (int x=0;x<=inputbitmap.Width-1;++x) {
                    if (x%2==0 && y%2==0 && x<inputbitmap.Width-1 && y<inputbitmap.Height-1) {
                        Color c = Color.FromArgb((pixelarray[y,x].red+pixelarray[y+1,x+1].red+pixelarray[y+1,x].red+pixelarray[y,x+1].red)/4,(pixelarray[y,x].green+pixelarray[y+1,x+1].green+pixelarray[y+1,x].green+pixelarray[y,x+1].green)/4,(pixelarray[y,x].blue+pixelarray[y+1,x+1].blue+pixelarray[y+1,x].blue+pixelarray[y,x+1].blue)/4);
                        outputbitmap.SetPixel(x,y,nearestColor(c,sens));
                        outputbitmap.SetPixel(x+1,y,nearestColor(c,sens));
                        outputbitmap.SetPixel(x,y+1,nearestColor(c,sens));
                        outputbitmap.SetPixel(x+1,y+1,nearestColor(c,sens));
                    } else if (x >= inputbitmap.Width - inputbitmap.Width%2 || y >= inputbitmap.Height - inputbitmap.Height%2) {
                        // Only the pixels outside every block are copied; the others were written
                        // with their block.
                        outputbitmap.SetPixel(x,y,inputbitmap.GetPixel(x,y));
                    }
                }
            }
            return outputbitmap;
        }
    }
    public class FillBitmap : OptimizedClosures.FSharpFunc<Bitmap,FSharpList<pixel>,int,int,Bitmap> {
        /// <summary>
        /// Fills the bitmap from the list, last row first and right to left within each row. For a
        /// 2x2 image, the list [p3;p2;p1;p0] puts p3 at (1,1), p2 at (0,1), p1 at (1,0) and p0 at
        /// (0,0). The list must hold at least width*height pixels, or taking its head fails.
        /// </summary>
        public override Bitmap Invoke(Bitmap outputbitmap, FSharpList<pixel> pixels, int width, int height) {
            // This array is indexed [x,y], unlike the [y,x] arrays from toArr2Dpixel.
            pixel[,] pixelarray2 = new pixel[width,height];
            for (int g = height-1; g >= 0; --g) {
                for (int h = width-1; h >= 0; --h) {
                    // Pixels are consumed from the head of the list while filling from the
                    // bottom-right corner backwards, so the list must hold the last pixel first.
                    pixelarray2[h,g] = pixels[0];
                    pixels = pixels.Tail;
                    outputbitmap.SetPixel(h,g,Color.FromArgb(pixelarray2[h,g].red,pixelarray2[h,g].green,pixelarray2[h,g].blue));
                }
            }
            return outputbitmap;
        }
    }

}
}
