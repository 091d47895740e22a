/*
 * Defines a two-case tree type, either a leaf holding a pixel and an integer or a node holding an
 * integer and two subtrees, with structural equality, ordering and hashing. It also defines
 * closures that turn a flat pixel list into run codes. ba is the entry point: it reads the image
 * width from its captured Bitmap, builds a similarity test from n and an averaging function, and
 * starts the run scanner at the list's first pixel. The scanner, created through ay and run by az,
 * walks the remaining pixels once and groups consecutive pixels that the test accepts against the
 * run's first pixel. A run closes at a mismatch, at each row end, when its count reaches 255 and
 * at the list end, and is emitted as a code2 of averaged pixel and count.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace FSharp.BMP
{
	public static partial class BitmapCompress
	{
		[Serializable]
		[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
		[DebuggerDisplay("{__DebugDisplay(),nq}")]
		[CompilationMapping(SourceConstructFlags.SumType)]
		public abstract partial class HuffmanTree : IEquatable<HuffmanTree>, IStructuralEquatable, IComparable<HuffmanTree>, IComparable, IStructuralComparable
		{
			/// <summary>
			/// Factory for the Node case; the integer and both subtrees are stored as given, with
			/// no null check here.
			/// </summary>
			[CompilationMapping(SourceConstructFlags.UnionCase, 1)]
			public static HuffmanTree NewNode(int item1, HuffmanTree item2, HuffmanTree item3)
			{
				return new Node(item1, item2, item3);
			}
			[DebuggerNonUserCode]
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public bool IsNode
			{
				[DebuggerNonUserCode]
				get
				{
					return this is Node;
				}
			}
			[CompilationMapping(SourceConstructFlags.UnionCase, 0)]
			public static HuffmanTree NewLeaf(pixel item1, int item2)
			{
				return new Leaf(item1, item2);
			}
			[DebuggerNonUserCode]
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public bool IsLeaf
			{
				[DebuggerNonUserCode]
				get
				{
					return this is Leaf;
				}
			}
			/// <summary>
			/// Tag is 0 for Leaf and 1 for Node, matching the case indices on the factories. Equals
			/// uses it to reject mixed cases before casting, and comparisons use the same split to
			/// order every Leaf before every Node.
			/// </summary>
			[DebuggerNonUserCode]
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public int Tag
			{
				[DebuggerNonUserCode]
				get
				{
					HuffmanTree huffmanTree = this;
					int num;
					if (huffmanTree is Node)
					{
						num = 1;
					}
					else
					{
						num = 0;
					}
					return num;
				}
			}
			/// <summary>
			/// Debugger display text comes from F# printf structured "%A" formatting of the whole
			/// tree.
			/// </summary>
			[SpecialName]
			[DebuggerNonUserCode]
			internal object __DebugDisplay()
			{
				PrintfFormat<FSharpFunc<HuffmanTree, string>, Unit, string, string> format = new PrintfFormat<FSharpFunc<HuffmanTree, string>, Unit, string, string, string>("%+0.8A");
				return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<HuffmanTree, string>>(format).Invoke(this);
			}
			/// <summary>
			/// Orders by case first, then field by field. A Leaf compares its pixel with the F#
			/// generic comparer, then its integer. A Node compares its integer, then its second
			/// field, then its third, recursing into subtrees. Example: Node(3, a, b) against
			/// Node(3, a, c) ties on 3 and on a, so the result is b compared with c. A non-null
			/// tree is greater than null.
			/// </summary>
			public int CompareTo(HuffmanTree obj)
			{
				if (this != null)
				{
					if (obj == null)
					{
						return 1;
					}
					HuffmanTree huffmanTree = this;
					int num2;
					if (huffmanTree is Node)
					{
						num2 = 1;
					}
					else
					{
						num2 = 0;
					}
					int num3 = num2;
					HuffmanTree huffmanTree2 = obj;
					int num4;
					if (huffmanTree2 is Node)
					{
						num4 = 1;
					}
					else
					{
						num4 = 0;
					}
					int num5 = num4;
					int num6;
					// num3 - num5 is 1 when this is a Node and obj is a Leaf, and -1 the other way
					// round, so the two cases never interleave in sorted order.
					if (num3 != num5)
					{
						num6 = num3 - num5;
					}
					else
					{
						if (this is Leaf)
						{
							Leaf leaf = (Leaf)this;
							Leaf leaf2 = (Leaf)obj;
							IComparer genericComparer2 = LanguagePrimitives.GenericComparer;
							pixel pixel = leaf.item1;
							pixel obj2 = leaf2.item1;
							int num7 = pixel.CompareTo(obj2, genericComparer2);
							if (num7 < 0)
							{
								num6 = num7;
							}
							else if (num7 > 0)
							{
								num6 = num7;
							}
							else
							{
								int item = leaf.item2;
								int item2 = leaf2.item2;
								if (item < item2)
								{
									num6 = -1;
								}
								else
								{
									num6 = ((item > item2) ? 1 : 0);
								}
							}
						}
						else
						{
							Node node = (Node)this;
							Node node2 = (Node)obj;
							int item2 = node.item1;
							int item3 = node2.item1;
							int num8;
							if (item2 < item3)
							{
								num8 = -1;
							}
							else
							{
								num8 = ((item2 > item3) ? 1 : 0);
							}
							int num9 = num8;
							if (num9 < 0)
							{
								num6 = num9;
							}
							else if (num9 > 0)
							{
								num6 = num9;
							}
							else
							{
								IComparer genericComparer4 = LanguagePrimitives.GenericComparer;
								HuffmanTree huffmanTree3 = node.item2;
								HuffmanTree obj3 = node2.item2;
								int num10 = huffmanTree3.CompareTo(obj3, genericComparer4);
								if (num10 < 0)
								{
									num6 = num10;
								}
								else if (num10 > 0)
								{
									num6 = num10;
								}
								else
								{
									IComparer genericComparer5 = LanguagePrimitives.GenericComparer;
									HuffmanTree huffmanTree4 = node.item3;
									HuffmanTree obj4 = node2.item3;
									num6 = huffmanTree4.CompareTo(obj4, genericComparer5);
								}
							}
						}
					}
					return num6;
				}
				else
				{
					if (obj == null)
					{
						return 0;
					}
					return -1;
				}
			}
			/// <summary>
			/// The cast throws InvalidCastException when obj is not a HuffmanTree; a null obj
			/// passes through and compares as smaller.
			/// </summary>
			public int CompareTo(object obj)
			{
				return this.CompareTo((HuffmanTree)obj);
			}
			/// <summary>
			/// Same ordering as CompareTo(HuffmanTree), but the supplied comparer is passed down to
			/// the pixel and subtree comparisons in place of the generic one.
			/// </summary>
			public int CompareTo(object obj, IComparer comp)
			{
				HuffmanTree huffmanTree = (HuffmanTree)obj;
				if (this != null)
				{
					if (huffmanTree == null)
					{
						return 1;
					}
					int num = (this is Node) ? 1 : 0;
					int num2 = (huffmanTree is Node) ? 1 : 0;
					if (num != num2)
					{
						return num - num2;
					}
					if (this is Leaf)
					{
						Leaf leaf = (Leaf)this;
						Leaf leaf2 = (Leaf)huffmanTree;
						int num3 = leaf.item1.CompareTo(leaf2.item1, comp);
						if (num3 != 0)
						{
							return num3;
						}
						return (leaf.item2 < leaf2.item2) ? -1 : ((leaf.item2 > leaf2.item2) ? 1 : 0);
					}
					Node node = (Node)this;
					Node node2 = (Node)huffmanTree;
					int num4 = (node.item1 < node2.item1) ? -1 : ((node.item1 > node2.item1) ? 1 : 0);
					if (num4 != 0)
					{
						return num4;
					}
					int num5 = node.item2.CompareTo(node2.item2, comp);
					if (num5 != 0)
					{
						return num5;
					}
					return node.item3.CompareTo(node2.item3, comp);
				}
				if (huffmanTree != null)
				{
					return -1;
				}
				return 0;
			}
			/// <summary>
			/// Folds fields into an accumulator with the step h = C + (field + (h &lt;&lt; 6) + (h
			/// &gt;&gt; 2)), where C is the fixed constant below. A Leaf seeds h with 0 and mixes
			/// its integer, then its pixel. A Node seeds h with 1 and mixes its third field, then
			/// its second, then its integer, recursing through the subtrees.
			/// </summary>
			public int GetHashCode(IEqualityComparer comp)
			{
				if (this != null)
				{
					int num = 0;
					if (this is Leaf)
					{
						Leaf leaf = (Leaf)this;
						num = 0;
						int num2 = -1640531527;
						num = num2 + (leaf.item2 + ((num << 6) + (num >> 2)));
						num = -1640531527 + (leaf.item1.GetHashCode(comp) + ((num << 6) + (num >> 2)));
					}
					else
					{
						Node node = (Node)this;
						num = 1;
						num = -1640531527 + (node.item3.GetHashCode(comp) + ((num << 6) + (num >> 2)));
						num = -1640531527 + (node.item2.GetHashCode(comp) + ((num << 6) + (num >> 2)));
						int num3 = -1640531527;
						num = num3 + (node.item1 + ((num << 6) + (num >> 2)));
					}
					return num;
				}
				return 0;
			}
			/// <summary>
			/// Sealed, so every case shares the structural hash, in step with the sealed
			/// Equals(object).
			/// </summary>
			public sealed override int GetHashCode()
			{
				return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
			}
			/// <summary>
			/// Returns false for a non-HuffmanTree obj or a different case. Otherwise fields are
			/// checked in declared order and checking stops at the first mismatch, with subtrees
			/// compared recursively under the same comparer.
			/// </summary>
			public bool Equals(object obj, IEqualityComparer comp)
			{
				if (this != null)
				{
					HuffmanTree huffmanTree = obj as HuffmanTree;
					if (huffmanTree != null)
					{
						// The case is compared first, then the fields in order.
						if (this.Tag != huffmanTree.Tag)
						{
							return false;
						}
						if (this is Leaf)
						{
							Leaf leaf = (Leaf)this;
							Leaf leaf2 = (Leaf)huffmanTree;
							if (leaf.item1.Equals(leaf2.item1, comp))
							{
								return leaf.item2 == leaf2.item2;
							}
							return false;
						}
						Node node = (Node)this;
						Node node2 = (Node)huffmanTree;
						if (node.item1 == node2.item1)
						{
							if (node.item2.Equals(node2.item2, comp))
							{
								return node.item3.Equals(node2.item3, comp);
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
			/// Same checks as the comparer overload, but the pixel and the subtrees use their own
			/// Equals with no comparer passed down.
			/// </summary>
			public bool Equals(HuffmanTree obj)
			{
				if (this != null)
				{
					if (obj != null)
					{
						if (this.Tag != obj.Tag)
						{
							return false;
						}
						if (this is Leaf)
						{
							Leaf leaf = (Leaf)this;
							Leaf leaf2 = (Leaf)obj;
							if (leaf.item1.Equals(leaf2.item1))
							{
								return leaf.item2 == leaf2.item2;
							}
							return false;
						}
						Node node = (Node)this;
						Node node2 = (Node)obj;
						if (node.item1 == node2.item1)
						{
							if (node.item2.Equals(node2.item2))
							{
								return node.item3.Equals(node2.item3);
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
			/// Returns false for null or any object that is not a HuffmanTree; otherwise defers to
			/// Equals(HuffmanTree).
			/// </summary>
			public sealed override bool Equals(object obj)
			{
				HuffmanTree huffmanTree = obj as HuffmanTree;
				if (huffmanTree != null)
				{
					return this.Equals(huffmanTree);
				}
				return false;
			}
			/// <summary>
			/// item1 and item2 are fixed at construction and exposed read-only through Item1 and
			/// Item2.
			/// </summary>
			[Serializable]
			[SpecialName]
			[DebuggerTypeProxy(typeof(bb))]
			[DebuggerDisplay("{__DebugDisplay(),nq}")]
			public class Leaf : HuffmanTree
			{
				[DebuggerBrowsable(DebuggerBrowsableState.Never)]
				internal readonly pixel item1;
				[DebuggerBrowsable(DebuggerBrowsableState.Never)]
				internal readonly int item2;
				[DebuggerNonUserCode]
				internal Leaf(pixel item1, int item2)
				{
					this.item1 = item1;
					this.item2 = item2;
				}
				[DebuggerNonUserCode]
				[CompilationMapping(SourceConstructFlags.Field, 0, 0)]
				public pixel Item1
				{
					[DebuggerNonUserCode]
					get
					{
						return this.item1;
					}
				}
				[DebuggerNonUserCode]
				[CompilationMapping(SourceConstructFlags.Field, 0, 1)]
				public int Item2
				{
					[DebuggerNonUserCode]
					get
					{
						return this.item2;
					}
				}
			}
			/// <summary>
			/// All fields are readonly; item2 and item3 are the subtrees that comparison, equality
			/// and hashing recurse into.
			/// </summary>
			[Serializable]
			[SpecialName]
			[DebuggerTypeProxy(typeof(bc))]
			[DebuggerDisplay("{__DebugDisplay(),nq}")]
			public class Node : HuffmanTree
			{
				[DebuggerBrowsable(DebuggerBrowsableState.Never)]
				internal readonly int item1;
				[DebuggerBrowsable(DebuggerBrowsableState.Never)]
				internal readonly HuffmanTree item2;
				[DebuggerBrowsable(DebuggerBrowsableState.Never)]
				internal readonly HuffmanTree item3;
				[DebuggerNonUserCode]
				internal Node(int item1, HuffmanTree item2, HuffmanTree item3)
				{
					this.item1 = item1;
					this.item2 = item2;
					this.item3 = item3;
				}
				[DebuggerNonUserCode]
				[CompilationMapping(SourceConstructFlags.Field, 1, 0)]
				public int Item1
				{
					[DebuggerNonUserCode]
					get
					{
						return this.item1;
					}
				}
				[DebuggerNonUserCode]
				[CompilationMapping(SourceConstructFlags.Field, 1, 1)]
				public HuffmanTree Item2
				{
					[DebuggerNonUserCode]
					get
					{
						return this.item2;
					}
				}
				[DebuggerNonUserCode]
				[CompilationMapping(SourceConstructFlags.Field, 1, 2)]
				public HuffmanTree Item3
				{
					[DebuggerNonUserCode]
					get
					{
						return this.item3;
					}
				}
			}
			[SpecialName]
			internal partial class bb
			{
				/// <summary>
				/// The Leaf shown by this debugger proxy, which is named in Leaf's
				/// DebuggerTypeProxy; it exposes only the pixel through Item1, not the integer
				/// field.
				/// </summary>
				[DebuggerBrowsable(DebuggerBrowsableState.Never)]
				internal BitmapCompress.HuffmanTree.Leaf _obj;
				[DebuggerNonUserCode]
				public bb(BitmapCompress.HuffmanTree.Leaf obj)
				{
					this._obj = obj;
				}
				[DebuggerNonUserCode]
				[CompilationMapping(SourceConstructFlags.Field, 0, 0)]
				public pixel Item1
				{
					[DebuggerNonUserCode]
					get
					{
						return this._obj.item1;
					}
				}
			}
			/// <summary>
			/// The internal constructor stops code outside this assembly from deriving further
			/// cases that the Tag and cast logic would not expect.
			/// </summary>
			[DebuggerNonUserCode]
			internal HuffmanTree()
			{
			}
		}
		internal partial class ax : FSharpFunc<FSharpList<pixel>, pixel>
		{
			/// <summary>
			/// Computes the list length once, hands it to aw, and starts aw on the whole list with
			/// three accumulators at zero. az calls this with the run's first pixel consed onto the
			/// matched ones, so the list is never empty there.
			/// </summary>
			public override pixel Invoke(FSharpList<pixel> ll)
			{
				int count = ListModule.Length<pixel>(ll);
				FSharpFunc<FSharpList<pixel>, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, pixel>>>> func = new aw(count);
				return FSharpFunc<FSharpList<pixel>, int>.InvokeFast<int, int, pixel>(func, ll, 0, 0, 0);
			}
		}
		/// <summary>
		/// Captures width, similarity test and averaging function. Each Invoke with the scanner's
		/// starting state returns an az, which runs the scan once it is given the initial output
		/// accumulator.
		/// </summary>
		[Serializable]
		internal class ay : OptimizedClosures.FSharpFunc<FSharpList<pixel>, pixel, int, FSharpList<pixel>, int, FSharpFunc<FSharpList<code2>, FSharpList<code2>>>
		{
			public int ww;
			public FSharpFunc<pixel, FSharpFunc<pixel, bool>> sensitive;
			public FSharpFunc<FSharpList<pixel>, pixel> pixavg;
			internal ay(int ww, FSharpFunc<pixel, FSharpFunc<pixel, bool>> sensitive, FSharpFunc<FSharpList<pixel>, pixel> pixavg)
			{
				this.ww = ww;
				this.sensitive = sensitive;
				this.pixavg = pixavg;
			}
			public override FSharpFunc<FSharpList<code2>, FSharpList<code2>> Invoke(FSharpList<pixel> l, pixel px, int m, FSharpList<pixel> sens, int w)
			{
				return new az(this.ww, this.sensitive, this.pixavg, this, l, px, m, sens, w);
			}
		}
		[Serializable]
		internal class az : FSharpFunc<FSharpList<code2>, FSharpList<code2>>
		{
			/// <summary>
			/// Scanner state: l holds the pixels still to read, px the run's first pixel, m the run
			/// count, sens the matched pixels after px in reverse order, and w the 1-based position
			/// in the current row. ww is the row width.
			/// </summary>
			public int ww;
			public FSharpFunc<pixel, FSharpFunc<pixel, bool>> sensitive;
			public FSharpFunc<FSharpList<pixel>, pixel> pixavg;
			public ay cy;
			public FSharpList<pixel> l;
			public pixel px;
			public int m;
			public FSharpList<pixel> sens;
			public int w;
			[DebuggerNonUserCode]
			internal az(int ww, FSharpFunc<pixel, FSharpFunc<pixel, bool>> sensitive, FSharpFunc<FSharpList<pixel>, pixel> pixavg, ay a, FSharpList<pixel> l, pixel px, int m, FSharpList<pixel> sens, int w)
			{
				this.ww = ww;
				this.sensitive = sensitive;
				this.pixavg = pixavg;
				this.cy = a;
				this.l = l;
				this.px = px;
				this.m = m;
				this.sens = sens;
				this.w = w;
			}
			[DebuggerNonUserCode]
			public override FSharpList<code2> Invoke(FSharpList<code2> acc)
			{
				// A loop rather than recursion: each branch rebinds the five state values and
				// continues, so long pixel lists do not grow the stack.
				FSharpList<pixel> y = this.l;
				pixel pixel = this.px;
				int num = this.m;
				FSharpList<pixel> sens = this.sens;
				int num2 = this.w;
				for (;;)
				{
					// Item1 is the remaining list, Item2 the run count and Item3 the row position;
					// the checks below read from this tuple.
					Tuple<FSharpList<pixel>, int, int> tuple = new Tuple<FSharpList<pixel>, int, int>(y, num, num2);
					// TailOrNull is null only for the empty list, meaning all input has been read.
					// The open run is emitted, and the accumulator, built newest first, is
					// reversed into input order. Because this test comes first, a run that ends at
					// the last pixel is never cut by the width or count checks.
					if (tuple.Item1.TailOrNull == null)
					{
						code2 value = new code2(this.pixavg.Invoke(FSharpList<pixel>.Cons(pixel, sens)), num);
						return ListModule.Reverse<code2>(FSharpList<code2>.Cons(value, acc));
					}
					int item = tuple.Item3;
					// Row end: w equals the width once that many pixels of this row are read, so
					// the run closes even if the next pixel would match. The next pixel then
					// starts a fresh run at count 1 and position 1. Example with width 3 and
					// pixels a,a,b,c where the two a match: the a,a run reaches w 2, b closes it
					// at w 3, then this branch emits b alone and starts c at position 1.
					if (item == this.ww)
					{
						FSharpList<pixel> t4 = ListModule.Tail<pixel>(y);
						pixel pixel3 = ListModule.Head<pixel>(y);
						int t5 = 1;
						FSharpList<pixel> empty2 = FSharpList<pixel>.Empty;
						int t6 = 1;
						code2 value2 = new code2(this.pixavg.Invoke(FSharpList<pixel>.Cons(pixel, sens)), num);
						acc = FSharpList<code2>.Cons(value2, acc);
						num2 = t6;
						sens = empty2;
						num = t5;
						pixel = pixel3;
						y = t4;
						continue;
					}
					// At count 255 the run is emitted and the count restarts at 0, keeping the
					// same first pixel, remaining list and row position, with an empty match list.
					// The count rises only in the default branch, so it never passes 255.
					switch (tuple.Item2 - 255)
					{
					case 0:
					{
						FSharpList<pixel> t7 = y;
						pixel pixel4 = pixel;
						int t8 = 0;
						FSharpList<pixel> empty3 = FSharpList<pixel>.Empty;
						int t9 = num2;
						code2 value3 = new code2(this.pixavg.Invoke(FSharpList<pixel>.Cons(pixel, sens)), num);
						acc = FSharpList<code2>.Cons(value3, acc);
						num2 = t9;
						sens = empty3;
						num = t8;
						pixel = pixel4;
						y = t7;
						continue;
					}
					default:
						if (tuple.Item1.TailOrNull != null)
						{
							FSharpList<pixel> fsharpList = tuple.Item1;
							pixel headOrDefault = fsharpList.HeadOrDefault;
							// sensitive is called with the next pixel first and the run's first
							// pixel second. Every candidate is therefore tested against the run's
							// first pixel, not against the previous pixel.
							if (FSharpFunc<pixel, pixel>.InvokeFast<bool>(this.sensitive, headOrDefault, pixel))
							{
								FSharpList<pixel> tail = fsharpList.TailOrNull;
								pixel head = fsharpList.HeadOrDefault;
								FSharpList<pixel> t10 = tail;
								pixel pixel5 = pixel;
								int t11 = num + 1;
								// The matched pixel is kept for the average. Count and row
								// position both advance, while the run's first pixel stays the
								// same.
								FSharpList<pixel> value4 = FSharpList<pixel>.Cons(head, sens);
								int t12 = num2 + 1;
								num2 = t12;
								sens = value4;
								num = t11;
								pixel = pixel5;
								y = t10;
								continue;
							}
						}
						if (tuple.Item1.TailOrNull != null)
						{
							FSharpList<pixel> fsharpList2 = tuple.Item1;
							pixel headOrDefault2 = fsharpList2.HeadOrDefault;
							// Mismatch: the open run is emitted, and the unmatched pixel becomes
							// the new run's first pixel with count 1.
							if (!FSharpFunc<pixel, pixel>.InvokeFast<bool>(this.sensitive, headOrDefault2, pixel))
							{
								FSharpList<pixel> tail2 = fsharpList2.TailOrNull;
								pixel head2 = fsharpList2.HeadOrDefault;
								FSharpList<pixel> t13 = tail2;
								pixel pixel6 = head2;
								int t14 = 1;
								FSharpList<pixel> empty4 = FSharpList<pixel>.Empty;
								int t15 = num2 + 1;
								code2 value5 = new code2(this.pixavg.Invoke(FSharpList<pixel>.Cons(pixel, sens)), num);
								acc = FSharpList<code2>.Cons(value5, acc);
								num2 = t15;
								sens = empty4;
								num = t14;
								pixel = pixel6;
								y = t13;
								continue;
							}
						}
						break;
					}
					// Reached only if neither branch above matched. A non-empty list cannot get
					// here, because one branch tests the similarity result and the other its
					// negation.
					return Operators.FailWith<FSharpList<code2>>("This cannot happen!");
				}
			}
		}
		[Serializable]
		internal class ba : OptimizedClosures.FSharpFunc<FSharpList<pixel>, int, FSharpList<code2>>
		{
			public Bitmap inputbitmap;
			internal ba(Bitmap inputbitmap)
			{
				this.inputbitmap = inputbitmap;
			}
			/// <summary>
			/// The list must be non-empty, since List.head and List.tail throw on an empty list.
			/// The first pixel opens the first run at count 1 and row position 1. n is used only to
			/// build the similarity test, and row breaks fall every Width pixels counted from the
			/// start of the list.
			/// </summary>
			public override FSharpList<code2> Invoke(FSharpList<pixel> list, int n)
			{
				int ww = this.inputbitmap.Width;
				FSharpFunc<pixel, FSharpFunc<pixel, bool>> sensitive = new av(n);
				FSharpFunc<FSharpList<pixel>, pixel> pixavg = new ax();
				FSharpFunc<FSharpList<pixel>, FSharpFunc<pixel, FSharpFunc<int, FSharpFunc<FSharpList<pixel>, FSharpFunc<int, FSharpFunc<FSharpList<code2>, FSharpList<code2>>>>>>> item = new ay(ww, sensitive, pixavg);
				return FSharpFunc<FSharpList<pixel>, pixel>.InvokeFast<int, FSharpList<pixel>, int, FSharpFunc<FSharpList<code2>, FSharpList<code2>>>(item, ListModule.Tail<pixel>(list), ListModule.Head<pixel>(list), 1, FSharpList<pixel>.Empty, 1).Invoke(FSharpList<code2>.Empty);
			}
		}
	}
}
