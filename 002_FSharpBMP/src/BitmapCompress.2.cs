/*
 * Holds record types and function objects for processing bitmaps. One function object reads a
 * pixel by row and column. Another lazily walks a two-dimensional array row by row, and several
 * clamp channel values to 0–255. The z function replaces each pixel with nearestColor's result and
 * spreads the blue-channel error to neighbours with weights 7, 3, 5 and 1 out of 16, using v to
 * apply each share and u to truncate and clamp. code2 pairs a pixel with an integer, RLEdata holds
 * a list of code2 with a width and height, and both compare field by field, so lists order
 * lexicographically.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
namespace FSharp.BMP
{
	public static partial class BitmapCompress
	{
		public sealed partial class code2 : IEquatable<code2>, IStructuralEquatable, IComparable<code2>, IComparable, IStructuralComparable
		{
			/// <summary>
			/// Orders by the pixel field first, using the generic F# comparer, then by the integer;
			/// a null instance sorts before any non-null one, and two nulls are equal.
			/// </summary>
			public int CompareTo(code2 obj)
			{
				if (this != null)
				{
					if (obj != null)
					{
						int num;
						IComparer genericComparer = LanguagePrimitives.GenericComparer;
						pixel left = this.cs;
						pixel right = obj.cs;
						if ((num = left.CompareTo(right, genericComparer)) < 0)
						{
							return num;
						}
						if (num > 0)
						{
							return num;
						}
						// Reached only when the pixels compare equal; for example, the same pixel
						// with integers 3 and 5 gives -1.
						int y = this.ct;
						int num3 = obj.ct;
						if (y < num3)
						{
							return -1;
						}
						return (y > num3) ? 1 : 0;
					}
					return 1;
				}
				if (obj != null)
				{
					return -1;
				}
				return 0;
			}

			public int CompareTo(object obj)
			{
				// The direct cast throws InvalidCastException when obj is not a code2, rather than
				// returning a value.
				return this.CompareTo((code2) obj);
			}

			/// <summary>
			/// Same ordering as the typed overload, but the pixel comparison uses the supplied
			/// comparer, so the caller controls structural comparison.
			/// </summary>
			public int CompareTo(object obj, IComparer comp)
			{
				code2 right = (code2) obj;
				if (this != null)
				{
					if (right != null)
					{
						int num;
						pixel left2 = this.cs;
						pixel right2 = right.cs;
						if ((num = left2.CompareTo(right2, comp)) < 0)
						{
							return num;
						}
						if (num > 0)
						{
							return num;
						}
						int num3 = this.ct;
						int num4 = right.ct;
						if (num3 < num4)
						{
							return -1;
						}
						return (num3 > num4) ? 1 : 0;
					}
					return 1;
				}
				if (right != null)
				{
					return -1;
				}
				return 0;
			}

			/// <summary>
			/// Starts from zero and mixes in the integer, then the pixel hash; each step adds a
			/// fixed constant and shifted copies of the running value, so equal pairs hash equally
			/// under the same comparer.
			/// </summary>
			public int GetHashCode(IEqualityComparer comp)
			{
				if (this != null)
				{
					int num = 0;
					num = -1640531527 + (this.ct + ((num << 6) + (num >> 2)));
					return (-1640531527 + (this.cs.GetHashCode(comp) + ((num << 6) + (num >> 2))));
				}
				return 0;
			}

			public sealed override int GetHashCode()
			{
				return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
			}

			/// <summary>
			/// Null or an object of another type is unequal; the pixels are compared with the
			/// supplied comparer before the integers.
			/// </summary>
			public bool Equals(object obj, IEqualityComparer comp)
			{
				if (this != null)
				{
					code2 _code = obj as code2;
					if (_code != null)
					{
						if (this.cs.Equals(_code.cs, comp))
						{
							return (this.ct == _code.ct);
						}
						return false;
					}
					return false;
				}
				return (obj == null);
			}

			/// <summary>
			/// Pixel equality here uses the pixel's own Equals rather than a passed comparer.
			/// </summary>
			public bool Equals(code2 obj)
			{
				if (this != null)
				{
					if (obj != null)
					{
						if (this.cs.Equals(obj.cs))
						{
							return (this.ct == obj.ct);
						}
						return false;
					}
					return false;
				}
				return (obj == null);
			}

			public sealed override bool Equals(object obj)
			{
				code2 _code = obj as code2;
				if (_code != null)
				{
					return this.Equals(_code);
				}
				return false;
			}
		}

		[Serializable]
		internal class o : OptimizedClosures.FSharpFunc<int, int, pixel>
		{
			/// <summary>
			/// Bitmap read on every call; since only the reference is held, later changes to the
			/// bitmap are seen.
			/// </summary>
			public Bitmap image;

			internal o(Bitmap image)
			{
				this.image = image;
			}

			/// <summary>
			/// Arguments arrive as row then column, but GetPixel takes x then y, hence the swap;
			/// channels go into the pixel in blue, green, red order.
			/// </summary>
			public override pixel Invoke(int j, int i)
			{
				Color color = image.GetPixel(i, j);
				return new pixel(color.B, color.G, color.R);
			}
		}

		/// <summary>
		/// Lazy sequence over a two-dimensional array in row-major order; for example, a 2×3 array
		/// yields [0,0], [0,1], [0,2], [1,0], [1,1], [1,2].
		/// </summary>
		[CompilationMapping(SourceConstructFlags.Closure)]
		internal sealed class q<T> : GeneratedSequenceBase<T>
		{
			public T[,] arr;

			public int i;

			public int j;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public IEnumerator<int> @enum;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public IEnumerator<int> enum0;

			/// <summary>
			/// Resume state: 0 not started, 2 between rows, 3 row enumerator just created, 4 an
			/// element was just yielded, 5 finished.
			/// </summary>
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public int pc;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public T current;

			public q(T[,] arr, int i, int j, IEnumerator<int> @enum, IEnumerator<int> enum0, int pc, T current)
			{
				this.arr = arr;
				this.i = i;
				this.j = j;
				this.@enum = @enum;
				this.enum0 = enum0;
				this.pc = pc;
				this.current = current;
			}

			/// <summary>
			/// Returns 1 with current set when an element is ready, or 0 when the sequence is
			/// exhausted; each call picks up where pc says the last one stopped.
			/// </summary>
			public override int GenerateNext(ref IEnumerable<T> next)
			{
				bool running = true;
				bool inRow = false;
				switch (this.pc)
				{
					case 2:
						running = false;
						break;
					case 3:
						this.pc = 2;
						LanguagePrimitives.IntrinsicFunctions.Dispose(this.enum0);
						this.enum0 = null;
						this.i = 0;
						break;
					// Resuming after a yield: inRow skips fetching a new row, so the loop
					// continues with the same column enumerator.
					case 4:
						this.j = 0;
						inRow = true;
						break;
					case 5:
						this.current = default(T);
						return 0;
					default:
						// First call builds the enumerator over row indices 0 to Length1-1; an
						// empty first dimension gives an empty range and the loop ends at once.
						this.@enum = Operators.OperatorIntrinsics.RangeInt32(0, 1, Array2DModule.Length1<T>(this.arr) - 1).GetEnumerator();
						this.pc = 2;
						break;
				}
				while (running)
				{
					if (!inRow)
					{
						if (!this.@enum.MoveNext())
						{
							break;
						}
						this.i = this.@enum.Current;
						// A fresh column enumerator is made for each row, over 0 to Length2-1.
						this.enum0 = Operators.OperatorIntrinsics.RangeInt32(0, 1, Array2DModule.Length2<T>(this.arr) - 1).GetEnumerator();
						this.pc = 3;
					}
					inRow = false;
					if (this.enum0.MoveNext())
					{
						this.j = this.enum0.Current;
						this.pc = 4;
						this.current = this.arr[this.i, this.j];
						return 1;
					}
					// Row finished: its column enumerator is disposed before the next row index is
					// fetched.
					this.pc = 2;
					LanguagePrimitives.IntrinsicFunctions.Dispose(this.enum0);
					this.enum0 = null;
					this.i = 0;
				}
				// Terminal state; clearing current drops the reference to the last element.
				this.pc = 5;
				LanguagePrimitives.IntrinsicFunctions.Dispose(this.@enum);
				this.@enum = null;
				this.current = default(T);
				return 0;
			}

			/// <summary>
			/// Disposes whichever enumerators pc says are still open, then marks the sequence
			/// finished; once pc is 5, a further call only clears current.
			/// </summary>
			public override void Close()
			{
				if (this.pc != 1 && this.pc != 5)
				{
					if (this.pc != 2)
					{
						this.pc = 2;
						LanguagePrimitives.IntrinsicFunctions.Dispose(this.enum0);
					}
					this.pc = 5;
					LanguagePrimitives.IntrinsicFunctions.Dispose(this.@enum);
				}
				this.pc = 5;
				this.current = default(T);
			}

			public override bool CheckClose
			{
				get
				{
					// True while enumerators may still be held, so Close has work to do.
					return this.pc != 1 && this.pc != 5;
				}
			}

			public override T LastGenerated
			{
				[DebuggerNonUserCode]
				get
				{
					return this.current;
				}
			}

			[DebuggerNonUserCode]
			public override IEnumerator<T> GetFreshEnumerator()
			{
				// Each enumeration starts from state 0 over the same array, so the sequence can be
				// enumerated repeatedly.
				return new q<T>(this.arr, 0, 0, null, null, 0, default(T));
			}
		}

		[Serializable]
		internal partial class FSharpListOperation<T> : OptimizedClosures.FSharpFunc<FSharpList<T>, T, FSharpList<T>>
		{
			internal FSharpListOperation()
			{
			}
		}

		[Serializable]
		internal class t : FSharpFunc<int, int>
		{
			public int sens;

			internal t(int sens)
			{
				this.sens = sens;
			}

			/// <summary>
			/// Values above 255 are reduced by sens once, with no lower clamp; for example, 300
			/// with sens 64 gives 236, while 200 is returned unchanged.
			/// </summary>
			public override int Invoke(int a)
			{
				if (a > 255)
				{
					return a - sens;
				}
				return a;
			}
		}

		[Serializable]
		internal class u : OptimizedClosures.FSharpFunc<byte, double, int>
		{
			internal u()
			{
			}

			/// <summary>
			/// The cast truncates the double toward zero before adding, then the sum is clamped to
			/// 0–255; for example, p=250 and e=9.7 give 259, which becomes 255.
			/// </summary>
			public override int Invoke(byte p, double e)
			{
				int sum = p + (int) e;
				if (sum < 0)
				{
					return 0;
				}
				if (sum > 0xff)
				{
					return 0xff;
				}
				return sum;
			}
		}

		[Serializable]
		internal class v : OptimizedClosures.FSharpFunc<int, int, double, Unit>
		{
			public Bitmap bmp;

			public FSharpFunc<byte, FSharpFunc<double, int>> trunc;

			public int errorB;

			internal v(Bitmap bmp, FSharpFunc<byte, FSharpFunc<double, int>> trunc, int errorB)
			{
				this.bmp = bmp;
				this.trunc = trunc;
				this.errorB = errorB;
			}

			/// <summary>
			/// Adds round(errorB × n / 16) to all three channels of the pixel at (x, y), each
			/// passed through trunc; for example, errorB=20 and n=7 give 8.75, rounded to 9, and
			/// Math.Round's default half-to-even rule turns a share of 2.5 into 2.
			/// </summary>
			public override Unit Invoke(int x, int y, double n)
			{
				Color pixel = this.bmp.GetPixel(x, y);
				int red = FSharpFunc<byte, double>.InvokeFast(this.trunc, pixel.R, Math.Round((this.errorB * n) / 16.0));
				Color color = this.bmp.GetPixel(x, y);
				int green = FSharpFunc<byte, double>.InvokeFast(this.trunc, color.G, Math.Round((this.errorB * n) / 16.0));
				Color color2 = this.bmp.GetPixel(x, y);
				// The pixel is written once, after all three channels are computed; this FromArgb
				// overload sets alpha to 255.
				this.bmp.SetPixel(x, y, Color.FromArgb(red, green, FSharpFunc<byte, double>.InvokeFast(this.trunc, color2.B, Math.Round((this.errorB * n) / 16.0))));
				return null;
			}
		}

		[Serializable]
		internal class z : FSharpFunc<Bitmap, Bitmap>
		{
			public int sens;

			internal z(int sens)
			{
				this.sens = sens;
			}

			/// <summary>
			/// Mutates and returns the same bitmap; i is the x column and j the y row, so pixels
			/// are visited down each column before moving right.
			/// </summary>
			public override Bitmap Invoke(Bitmap bmp)
			{
				int width = bmp.Width;
				int height = bmp.Height;
				int num3 = width - 1;
				for (int i = 0; i <= num3; i++)
				{
					int num2 = height - 1;
					for (int j = 0; j <= num2; j++)
					{
						Color pixel = bmp.GetPixel(i, j);
						FSharpFunc<byte, FSharpFunc<double, int>> trunc = new u();
						// The new value is written before any error is spread, and later neighbour
						// updates only touch pixels not yet visited in this scan order.
						bmp.SetPixel(i, j, nearestColor(pixel, this.sens));
						// Only the blue channel's error is measured, and that one correction is
						// applied to every channel of the neighbours.
						int errorB = pixel.B - nearestColor(pixel, this.sens).B;
						FSharpFunc<int, FSharpFunc<int, FSharpFunc<double, Unit>>> func2 = new v(bmp, trunc, errorB);
						// Neighbours get 7 at (i, j+1), 3 at (i+1, j-1), 5 at (i+1, j) and 1 at
						// (i+1, j+1); the four cases drop whichever of these fall outside the
						// image, and the bottom-right pixel matches none.
						if ((i < (width - 1)) && (j == 0))
						{
							FSharpFunc<int, int>.InvokeFast(func2, i, j + 1, 7.0);
							FSharpFunc<int, int>.InvokeFast(func2, i + 1, j, 5.0);
							FSharpFunc<int, int>.InvokeFast(func2, i + 1, j + 1, 1.0);
						}
						if ((i < (width - 1)) && ((j > 0) && (j < (height - 1))))
						{
							FSharpFunc<int, int>.InvokeFast(func2, i, j + 1, 7.0);
							FSharpFunc<int, int>.InvokeFast(func2, i + 1, j - 1, 3.0);
							FSharpFunc<int, int>.InvokeFast(func2, i + 1, j, 5.0);
							FSharpFunc<int, int>.InvokeFast(func2, i + 1, j + 1, 1.0);
						}
						if ((i < (width - 1)) && (j == (height - 1)))
						{
							FSharpFunc<int, int>.InvokeFast(func2, i + 1, j - 1, 3.0);
							FSharpFunc<int, int>.InvokeFast(func2, i + 1, j, 5.0);
						}
						if ((i == (width - 1)) && (j < (height - 1)))
						{
							FSharpFunc<int, int>.InvokeFast(func2, i, j + 1, 7.0);
						}
					}
				}
				return bmp;
			}
		}

		[Serializable]
		internal class aa : FSharpFunc<int, int>
		{
			internal aa()
			{
			}

			/// <summary>
			/// Clamps to 0–255; for example, -4 gives 0 and 300 gives 255.
			/// </summary>
			public override int Invoke(int n)
			{
				if (n < 0)
				{
					return 0;
				}
				if (n > 0xff)
				{
					return 0xff;
				}
				return n;
			}
		}

		[Serializable]
		internal class ab : OptimizedClosures.FSharpFunc<int, int, Color, int, Unit>
		{
			public Bitmap inputbitmap;

			internal ab(Bitmap inputbitmap)
			{
				this.inputbitmap = inputbitmap;
			}

			/// <summary>
			/// Adds m/16 of colour c to the pixel at (x, y), clamped per channel; integer division
			/// truncates, so c.R=100 and m=5 add 500/16 = 31.
			/// </summary>
			public override Unit Invoke(int x, int y, Color c, int m)
			{
				FSharpFunc<int, int> normalizeRGB = new aa();
				Color pixel = this.inputbitmap.GetPixel(x, y);
				int red = normalizeRGB.Invoke((c.R * m) / 0x10 + pixel.R);
				int green = normalizeRGB.Invoke((c.G * m) / 0x10 + pixel.G);
				int blue = normalizeRGB.Invoke((c.B * m) / 0x10 + pixel.B);
				this.inputbitmap.SetPixel(x, y, Color.FromArgb(red, green, blue));
				return null;
			}
		}

		[Serializable]
		internal class ac : FSharpFunc<int, int>
		{
			internal ac()
			{
			}

			/// <summary>
			/// Same 0–255 clamp as aa.
			/// </summary>
			public override int Invoke(int n)
			{
				if (n < 0)
				{
					return 0;
				}
				if (n > 0xff)
				{
					return 0xff;
				}
				return n;
			}
		}

		[Serializable]
		internal partial class ad : OptimizedClosures.FSharpFunc<int, int, Color, int, Unit>
		{
			public Bitmap inputbitmap;

			internal ad(Bitmap inputbitmap)
			{
				this.inputbitmap = inputbitmap;
			}
		}

		/// <summary>
		/// Values are set only by the constructor; the properties expose them read-only.
		/// </summary>
		[Serializable, CompilationMapping(SourceConstructFlags.RecordType)]
		public sealed class RLEdata : IEquatable<RLEdata>, IStructuralEquatable, IComparable<RLEdata>, IComparable, IStructuralComparable
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal FSharpList<code2> cu;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal int cv;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal int cw;

			[CompilationMapping(SourceConstructFlags.Field, 0)]
			public FSharpList<code2> l2
			{
				get
				{
					return this.cu;
				}
			}

			[CompilationMapping(SourceConstructFlags.Field, 1)]
			public int w
			{
				get
				{
					return this.cv;
				}
			}

			[CompilationMapping(SourceConstructFlags.Field, 2)]
			public int h
			{
				get
				{
					return this.cw;
				}
			}

			public RLEdata(FSharpList<code2> l2, int w, int h)
			{
				this.cu = l2;
				this.cv = w;
				this.cw = h;
			}

			/// <summary>
			/// Lexicographic: the lists first, element by element through code2's ordering, then w,
			/// then h; null handling matches code2.
			/// </summary>
			public int CompareTo(RLEdata obj)
			{
				if (this != null)
				{
					if (obj != null)
					{
						int num;
						IComparer genericComparer = LanguagePrimitives.GenericComparer;
						FSharpList<code2> left = this.cu;
						FSharpList<code2> right = obj.cu;
						if ((num = left.CompareTo(right, genericComparer)) < 0)
						{
							return num;
						}
						if (num > 0)
						{
							return num;
						}
						int y = this.cv;
						int num3 = obj.cv;
						int num4 = (y < num3) ? -1 : ((y > num3) ? 1 : 0);
						if (num4 < 0)
						{
							return num4;
						}
						if (num4 > 0)
						{
							return num4;
						}
						int num6 = this.cw;
						int num7 = obj.cw;
						if (num6 < num7)
						{
							return -1;
						}
						return (num6 > num7) ? 1 : 0;
					}
					return 1;
				}
				if (obj != null)
				{
					return -1;
				}
				return 0;
			}

			public int CompareTo(object obj)
			{
				return this.CompareTo((RLEdata) obj);
			}

			/// <summary>
			/// Same order as the typed overload, with the supplied comparer passed down to the list
			/// comparison.
			/// </summary>
			public int CompareTo(object obj, IComparer comp)
			{
				RLEdata right = (RLEdata) obj;
				if (this != null)
				{
					if (right != null)
					{
						int num;
						FSharpList<code2> left2 = this.cu;
						FSharpList<code2> right2 = right.cu;
						if ((num = left2.CompareTo(right2, comp)) < 0)
						{
							return num;
						}
						if (num > 0)
						{
							return num;
						}
						int y = this.cv;
						int num3 = right.cv;
						int num4 = (y < num3) ? -1 : ((y > num3) ? 1 : 0);
						if (num4 < 0)
						{
							return num4;
						}
						if (num4 > 0)
						{
							return num4;
						}
						int num5 = this.cw;
						int num6 = right.cw;
						if (num5 < num6)
						{
							return -1;
						}
						return (num5 > num6) ? 1 : 0;
					}
					return 1;
				}
				if (right != null)
				{
					return -1;
				}
				return 0;
			}

			/// <summary>
			/// Mixes h, then w, then the list hash; since Equals checks all three fields, equal
			/// records hash equally.
			/// </summary>
			public int GetHashCode(IEqualityComparer comp)
			{
				if (this != null)
				{
					int num = 0;
					num = -1640531527 + (this.cw + ((num << 6) + (num >> 2)));
					num = -1640531527 + (this.cv + ((num << 6) + (num >> 2)));
					return (-1640531527 + (this.cu.GetHashCode(comp) + ((num << 6) + (num >> 2))));
				}
				return 0;
			}

			public sealed override int GetHashCode()
			{
				return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
			}

			public bool Equals(object obj, IEqualityComparer comp)
			{
				if (this != null)
				{
					RLEdata _lEdata = obj as RLEdata;
					if (_lEdata != null)
					{
						if (this.cu.Equals(_lEdata.cu, comp))
						{
							if (this.cv == _lEdata.cv)
							{
								return (this.cw == _lEdata.cw);
							}
							return false;
						}
						return false;
					}
					return false;
				}
				return (obj == null);
			}

			public bool Equals(RLEdata obj)
			{
				if (this != null)
				{
					if (obj != null)
					{
						// The list is compared with F# ER equality, so elements are matched
						// structurally through code2's equality.
						if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<code2>>(this.cu, obj.cu))
						{
							if (this.cv == obj.cv)
							{
								return (this.cw == obj.cw);
							}
							return false;
						}
						return false;
					}
					return false;
				}
				return (obj == null);
			}

			public sealed override bool Equals(object obj)
			{
				RLEdata _lEdata = obj as RLEdata;
				if (_lEdata != null)
				{
					return this.Equals(_lEdata);
				}
				return false;
			}
		}
	}
}
