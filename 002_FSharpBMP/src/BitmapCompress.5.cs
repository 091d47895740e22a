/*
 * Huffman-codes lists of pixels. Each (pixel, count) pair becomes a leaf, and buildCodeTree merges
 * the leaves into a tree once, when a Huffman object is constructed. The code table comes from
 * walking that tree, encoding joins the table entries for each input item, and decoding walks the
 * tree bit by bit. Every part shares one convention: a node's item2 child is bit 1 and its item3
 * child is bit 0, so the table builders (bh, bi) and the decoder (bo) must change together. There
 * are also helpers that count runs of equal pixels and turn a list of binary digits into an int.
 */
using System;
using System.Numerics;
using System.Collections;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
namespace FSharp.BMP {
  public static partial class BitmapCompress {
    public abstract partial class HuffmanTree : IEquatable<BitmapCompress.HuffmanTree>, IStructuralEquatable, IComparable<BitmapCompress.HuffmanTree>, IComparable, IStructuralComparable {
      internal partial class bb {
        /// <summary>
        /// Read-only view of the second field of the wrapped object, for the debugger.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 0, 1)]
        [DebuggerNonUserCode]
        public int Item2 { [DebuggerNonUserCode] get { return _obj.item2; } }
      }
      /// <summary>
      /// Debugger view of a Node: Item1 is its int field, and Item2 and Item3 are the children that
      /// the decoder follows for bits 1 and 0.
      /// </summary>
      [SpecialName]
      internal class bc {
        /// <summary>
        /// The wrapped node. It is hidden from the debugger so that only the three Item properties
        /// show.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal BitmapCompress.HuffmanTree.Node _obj;
        [DebuggerNonUserCode]
        public bc(BitmapCompress.HuffmanTree.Node obj) { _obj = obj; }
        [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
        [DebuggerNonUserCode]
        public int Item1 { [DebuggerNonUserCode] get { return _obj.item1; } }
        [CompilationMapping(SourceConstructFlags.Field, 1, 1)]
        [DebuggerNonUserCode]
        public BitmapCompress.HuffmanTree Item2 { [DebuggerNonUserCode] get { return _obj.item2; } }
        [CompilationMapping(SourceConstructFlags.Field, 1, 2)]
        [DebuggerNonUserCode]
        public BitmapCompress.HuffmanTree Item3 { [DebuggerNonUserCode] get { return _obj.item3; } }
      }
    }
    /// <summary>
    /// Turns a (pixel, count) pair into a leaf, ready for the tree builder to merge.
    /// </summary>
    [Serializable]
    internal class bd : FSharpFunc<Tuple<BitmapCompress.pixel,int>,BitmapCompress.HuffmanTree> {
      internal bd() {
      }
      /// <summary>
      /// The pair is unpacked in order, with the pixel first and its count second.
      /// </summary>
      public override BitmapCompress.HuffmanTree Invoke(Tuple<BitmapCompress.pixel,int> tupledArg) {
        BitmapCompress.pixel p = tupledArg.Item1;
        int f = tupledArg.Item2;
        return BitmapCompress.HuffmanTree.NewLeaf(p, f);
      }
    }
    /// <summary>
    /// Gets the frequency of a tree or subtree, for use where nodes are compared or sorted by
    /// weight.
    /// </summary>
    [Serializable]
    internal class be : FSharpFunc<BitmapCompress.HuffmanTree,int> {
      internal be() {
      }
      public override int Invoke(BitmapCompress.HuffmanTree node) {
        return BitmapCompress.frequency(node);
      }
    }
    /// <summary>
    /// Counts runs of equal neighbouring pixels. The run lengths are pushed onto the front of acc,
    /// so they come out last run first; for example [a;a;b] with n=0 gives [1;2].
    /// </summary>
    [Serializable]
    internal class bf : OptimizedClosures.FSharpFunc<FSharpList<BitmapCompress.pixel>,int,FSharpList<int>,FSharpList<int>> {
      internal bf() {
      }
      /// <summary>
      /// n counts the equal pixels seen so far in the current run, not counting the head, so each
      /// finished run adds n+1. The loop stands in for tail recursion, so long lists do not grow
      /// the stack.
      /// </summary>
      public override FSharpList<int> Invoke(FSharpList<BitmapCompress.pixel> l, int n, FSharpList<int> acc) {
        while (true) {
          // This is only reached when l is empty. It returns Cons(n, acc), so an empty input with
          // n=0 gives [0].
          if (l.TailOrNull == null) {
            return FSharpList<int>.Cons(n, acc);
          }
          else {
            FSharpList<BitmapCompress.pixel> t = ListModule.Tail<BitmapCompress.pixel>(l);
            // With a single pixel left, the current run ends and its length of n+1 is added.
            if (t.Equals(FSharpList<BitmapCompress.pixel>.Empty, LanguagePrimitives.GenericEqualityComparer)) {
              return FSharpList<int>.Cons(((n) + (1)), acc);
            }
            else {
              BitmapCompress.pixel p = ListModule.Head<BitmapCompress.pixel>(l);
              BitmapCompress.pixel r = ListModule.Head<BitmapCompress.pixel>(t);
              // Equal neighbours extend the run. The head is dropped and the count carries on into
              // the next step.
              if (p.Equals(r, LanguagePrimitives.GenericEqualityComparer)) {
                n = ((n) + (1));
                l = t;
                continue;
              }
              else if (!p.Equals(r, LanguagePrimitives.GenericEqualityComparer)) {
                // A different neighbour closes the run. Its length is saved and the counter is
                // reset for the run that starts at r.
                acc = FSharpList<int>.Cons(((n) + (1)), acc);
                n = 0;
                l = t;
                continue;
              }
              else {
                return Operators.FailWith<FSharpList<int>>("Unknown error happened.");
              }
            }
          }
        }
      }
    }
    /// <summary>
    /// Predicate that tests structural equality with the captured value p.
    /// </summary>
    [Serializable]
    internal class bg<a> : FSharpFunc<a,bool> {
      public a p;
      internal bg(a p) {
        this.p = p;
      }
      public override bool Invoke(a x) {
        return LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<a>(x, this.p);
      }
    }
    [Serializable]
    [CompilationMappingAttribute(SourceConstructFlags.ObjectType)]
    public partial class Huffman {
      /// <summary>
      /// The pixel list and the count list f match up by position: the k-th count belongs to the
      /// k-th pixel.
      /// </summary>
      internal FSharpList<BitmapCompress.pixel> p;
      internal FSharpList<int> f;
      internal BitmapCompress.HuffmanTree codeTree;
      /// <summary>
      /// p holds the colours and f their counts, position by position. The code tree is built
      /// once here, so an empty p fails in buildCodeTree.
      /// </summary>
      public Huffman(FSharpList<BitmapCompress.pixel> p, FSharpList<int> f) {
        this.p = p;
        this.f = f;
        this.codeTree = BitmapCompress.buildCodeTree(BitmapCompress.huffmanTreeLeafs(p, f));
      }
      public FSharpList<BitmapCompress.pixel> list { get { return this.p; } }
      public FSharpList<int> flist { get { return this.f; } }
      public BitmapCompress.HuffmanTree tree { get { return this.codeTree; } }
      /// <summary>
      /// Rebuilt on every read: bj lists each leaf's pixel with its path, bk turns each path into
      /// an array, and the result becomes a map. A tree made of a single leaf gives that pixel an
      /// empty code.
      /// </summary>
      public FSharpMap<BitmapCompress.pixel,int[]> huffmanCodeTable {
        get {
          FSharpFunc<BitmapCompress.HuffmanTree,FSharpList<Tuple<BitmapCompress.pixel,FSharpList<int>>>> co = new BitmapCompress.bj();
          return MapModule.OfList<BitmapCompress.pixel,int[]>(ListModule.Map<Tuple<BitmapCompress.pixel,FSharpList<int>>,Tuple<BitmapCompress.pixel,int[]>>(new BitmapCompress.bk(), co.Invoke(tree)));
        }
      }
      /// <summary>
      /// Maps each item to its code through the table, then joins the codes in input order. An item
      /// missing from the table throws an exception.
      /// </summary>
      [CompilationArgumentCounts(new int[]{1, 1})]
      public c[] encode<b,c>(FSharpList<b> pl, FSharpMap<b,c[]> hufCodTable) {
        FSharpFunc<b,c[]> lookup = new BitmapCompress.bm<b,c>(hufCodTable);
        b[] input = ListModule.ToArray<b>(pl);
        if (input == null) {
          Operators.Raise<Unit>(new ArgumentNullException("array"));
        }
        // There is one code array per input item, so ArrayModule.Concat keeps the order of the
        // pixels.
        c[][] codes = new c[input.Length][];
        for (int i = 0; i < input.Length; ++i) {
          codes[i] = lookup.Invoke(input[i]);
        }
        return ArrayModule.Concat<c>(codes);
      }
      /// <summary>
      /// Looks up the code for a single pixel and returns it as a list. It fails the same way
      /// encode does when the pixel is missing.
      /// </summary>
      [CompilationArgumentCounts(new int[]{1, 1})]
      public FSharpList<a> encodeOne<a>(BitmapCompress.pixel pl, FSharpMap<BitmapCompress.pixel,a[]> hct) {
        FSharpFunc<BitmapCompress.pixel,a[]> lookup = new BitmapCompress.bn<a>(hct);
        return ArrayModule.ToList<a>(lookup.Invoke(pl));
      }
      /// <summary>
      /// Starts bo at the root with no bits consumed and an empty result. The tree passed in must
      /// be the one the codes came from, or the bits will be read against the wrong paths.
      /// </summary>
      [CompilationArgumentCounts(new int[]{1, 1})]
      public BitmapCompress.pixel[] decode(int[] bits, BitmapCompress.HuffmanTree tree) {
        FSharpFunc<FSharpList<int>,FSharpFunc<BitmapCompress.HuffmanTree,FSharpFunc<FSharpList<BitmapCompress.pixel>,BitmapCompress.pixel[]>>> decodeLoop = new BitmapCompress.bo(tree);
        return FSharpFunc<FSharpList<int>,BitmapCompress.HuffmanTree>.InvokeFast<FSharpList<BitmapCompress.pixel>,BitmapCompress.pixel[]>(decodeLoop,ArrayModule.ToList<int>(bits),tree,FSharpList<BitmapCompress.pixel>.Empty);
      }
    }
    /// <summary>
    /// Adds bit 1 to the front of a code. bj applies it to codes from the item2 subtree.
    /// </summary>
    [Serializable]
    internal class bh : FSharpFunc<Tuple<BitmapCompress.pixel,FSharpList<int>>,Tuple<BitmapCompress.pixel,FSharpList<int>>> {
      internal bh() {
      }
      public override Tuple<BitmapCompress.pixel,FSharpList<int>> Invoke(Tuple<BitmapCompress.pixel,FSharpList<int>> tupledArg) {
        BitmapCompress.pixel b = tupledArg.Item1;
        FSharpList<int> t = tupledArg.Item2;
        return new Tuple<BitmapCompress.pixel,FSharpList<int>>(b, FSharpList<int>.Cons(1, t));
      }
    }
    /// <summary>
    /// Adds bit 0 to the front of a code, for codes from the item3 subtree.
    /// </summary>
    [Serializable]
    internal class bi : FSharpFunc<Tuple<BitmapCompress.pixel,FSharpList<int>>,Tuple<BitmapCompress.pixel,FSharpList<int>>> {
      internal bi() {
      }
      public override Tuple<BitmapCompress.pixel,FSharpList<int>> Invoke(Tuple<BitmapCompress.pixel,FSharpList<int>> tupledArg) {
        BitmapCompress.pixel b = tupledArg.Item1;
        FSharpList<int> t = tupledArg.Item2;
        FSharpList<int> code = FSharpList<int>.Cons(0, t);
        return new Tuple<BitmapCompress.pixel,FSharpList<int>>(b, code);
      }
    }
    /// <summary>
    /// Lists each leaf's pixel with its path from the root. Bits are prepended as the recursion
    /// returns, so a path reads from the root down; with Node(_, Leaf A, Leaf B), A gets [1] and B
    /// gets [0].
    /// </summary>
    [Serializable]
    internal class bj : FSharpFunc<BitmapCompress.HuffmanTree,FSharpList<Tuple<BitmapCompress.pixel,FSharpList<int>>>> {
      internal bj() {
      }
      public override FSharpList<Tuple<BitmapCompress.pixel,FSharpList<int>>> Invoke(BitmapCompress.HuffmanTree tree) {
        // All codes from the item2 subtree come before those from the item3 subtree, so leaves are
        // listed left to right.
        if (tree is BitmapCompress.HuffmanTree.Node) {
          var node = (BitmapCompress.HuffmanTree.Node)tree;
          FSharpList<Tuple<BitmapCompress.pixel,FSharpList<int>>> left = ListModule.Map<Tuple<BitmapCompress.pixel,FSharpList<int>>,Tuple<BitmapCompress.pixel,FSharpList<int>>>(new BitmapCompress.bh(), Invoke(node.item2));
          FSharpList<Tuple<BitmapCompress.pixel,FSharpList<int>>> right = ListModule.Map<Tuple<BitmapCompress.pixel,FSharpList<int>>,Tuple<BitmapCompress.pixel,FSharpList<int>>>(new BitmapCompress.bi(), Invoke(node.item3));
          return ListModule.Append<Tuple<BitmapCompress.pixel,FSharpList<int>>>(left, right);
        }
        else {
          // A leaf starts with an empty path, and the levels above add their bits to it.
          var leaf = (BitmapCompress.HuffmanTree.Leaf)tree;
          return FSharpList<Tuple<BitmapCompress.pixel,FSharpList<int>>>.Cons(new Tuple<BitmapCompress.pixel,FSharpList<int>>(leaf.item1, FSharpList<int>.Empty), FSharpList<Tuple<BitmapCompress.pixel,FSharpList<int>>>.Empty);
        }
      }
    }
    /// <summary>
    /// Turns a code list into an array, which is the form the code table stores.
    /// </summary>
    [Serializable]
    internal class bk : FSharpFunc<Tuple<BitmapCompress.pixel,FSharpList<int>>,Tuple<BitmapCompress.pixel,int[]>> {
      internal bk() {
      }
      public override Tuple<BitmapCompress.pixel,int[]> Invoke(Tuple<BitmapCompress.pixel,FSharpList<int>> tupledArg) {
        BitmapCompress.pixel b = tupledArg.Item1;
        FSharpList<int> ls = tupledArg.Item2;
        return new Tuple<BitmapCompress.pixel,int[]>(b, ListModule.ToArray<int>(ls));
      }
    }
    /// <summary>
    /// Closure used by encode. It looks up an item in the table it captured.
    /// </summary>
    [Serializable]
    internal class bm<b,c> : FSharpFunc<b,c[]> {
      public FSharpMap<b,c[]> hufCodTable;
      internal bm(FSharpMap<b,c[]> hufCodTable) {
        this.hufCodTable = hufCodTable;
      }
      public override c[] Invoke(b p) {
        // A missing key gives null here, and the else branch then throws.
        FSharpOption<c[]> found = MapModule.TryFind<b,c[]>(p, this.hufCodTable);
        if (found != null) {
          var v = found.Value;
          return v;
        }
        else {
          return Operators.FailWith<FSharpFunc<b,c[]>>("No frequency \r\n                                    information provided for character '%A'").Invoke(p);
        }
      }
    }
    /// <summary>
    /// Same lookup as bm, but for encodeOne, where the key type is always pixel.
    /// </summary>
    [Serializable]
    internal class bn<a> : FSharpFunc<BitmapCompress.pixel,a[]> {
      public FSharpMap<BitmapCompress.pixel,a[]> hct;
      internal bn(FSharpMap<BitmapCompress.pixel,a[]> hct) {
        this.hct = hct;
      }
      public override a[] Invoke(BitmapCompress.pixel p) {
        FSharpOption<a[]> found = MapModule.TryFind<BitmapCompress.pixel,a[]>(p, this.hct);
        if (found != null) {
          var v = found.Value;
          return v;
        }
        else {
          return Operators.FailWith<FSharpFunc<BitmapCompress.pixel,a[]>>("No frequency information \r\n                            provided for character '%A'").Invoke(p);
        }
      }
    }
    /// <summary>
    /// Decodes bits by walking the tree from the root. A 1 follows item2 and any other value
    /// follows item3. At a leaf, its pixel is recorded and the walk goes back to the root. Pixels
    /// are pushed onto the front of result and reversed at the end.
    /// </summary>
    [Serializable]
    internal class bo : OptimizedClosures.FSharpFunc<FSharpList<int>,BitmapCompress.HuffmanTree,FSharpList<BitmapCompress.pixel>,BitmapCompress.pixel[]> {
      public BitmapCompress.HuffmanTree tree;
      internal bo(BitmapCompress.HuffmanTree tree) {
        this.tree = tree;
      }
      public override BitmapCompress.pixel[] Invoke(FSharpList<int> bitsLeft, BitmapCompress.HuffmanTree treeNode, FSharpList<BitmapCompress.pixel> result) {
        while (true) {
          // Runs while bits remain. A list that is not empty has a tail that is not null, even
          // when that tail is the empty list.
          if (bitsLeft.TailOrNull != null) {
            var node = treeNode as BitmapCompress.HuffmanTree.Node;
            if (node != null) {
              // Only the value 1 chooses item2, so a 2 in the input would be read as a 0.
              if (bitsLeft.HeadOrDefault == 1) {
                treeNode = node.item2;
              }
              else {
                treeNode = node.item3;
              }
              bitsLeft = bitsLeft.TailOrNull;
              continue;
            }
            else {
              // Reaching a leaf uses up no bit. The pixel is recorded, and the same bit then
              // starts the next code from the root.
              var leaf = (BitmapCompress.HuffmanTree.Leaf)treeNode;
              result = FSharpList<BitmapCompress.pixel>.Cons(leaf.item1, result);
              // Resetting to the captured root is what lets codes follow each other with no
              // separators.
              treeNode = tree;
              continue;
            }
          }
          else {
            // Once the bits run out, the final code must end exactly on a leaf. For example, with
            // Node(_, Leaf A, Leaf B) the bits [1;0] give [A;B].
            if (treeNode is BitmapCompress.HuffmanTree.Leaf) {
              var lastPixel = ((BitmapCompress.HuffmanTree.Leaf)treeNode).item1;
              return ListModule.ToArray<BitmapCompress.pixel>(ListModule.Reverse<BitmapCompress.pixel>(FSharpList<BitmapCompress.pixel>.Cons(lastPixel, result)));
            }
            else {
              // The bits ended partway down a path, or there were no bits and the root is a node.
              return Operators.FailWith<BitmapCompress.pixel[]>("Bits provided did not \r\n                                    form a complete word");
            }
          }
        }
      }
    }
    /// <summary>
    /// Converts a list of binary digits, most significant first, to an int. n is the power of two
    /// for the head and goes down by one for each digit.
    /// </summary>
    [Serializable]
    internal class bp : OptimizedClosures.FSharpFunc<FSharpList<int>,int,int,int> {
      internal bp() {
      }
      public override int Invoke(FSharpList<int> l, int n, int res) {
        while (true) {
          if (l.TailOrNull != null) {
            FSharpList<int> tl = l.TailOrNull;
            int h = l.HeadOrDefault;
            // Each digit h adds h times 2^n. The power is worked out in double and then cast to
            // int.
            res = ((res) + (((int)Math.Pow(2.0, n)) * (h)));
            n = ((n) - (1));
            l = tl;
            continue;
          }
          else {
            return res;
          }
        }
      }
    }
    /// <summary>
    /// Sets the starting power to the list length minus one, so [1;0;1] starts at n=2 and gives
    /// 4+0+1=5.
    /// </summary>
    [Serializable]
    internal class bq : FSharpFunc<FSharpList<int>,int> {
      internal bq() {
      }
      public override int Invoke(FSharpList<int> binlist) {
        // An empty list gives n=-1, and because bp adds nothing, the result is 0.
        var n = ((binlist.Length) - (1));
        FSharpFunc<FSharpList<int>,FSharpFunc<int,FSharpFunc<int,int>>> toInt = new BitmapCompress.bp();
        return FSharpFunc<FSharpList<int>,int>.InvokeFast<int,int>(toInt,binlist,n,0);
      }
    }
    [Serializable]
    internal partial class BinListToChunksLoop : OptimizedClosures.FSharpFunc<FSharpList<int>,int,FSharpList<int>,FSharpList<int>,FSharpList<int>> {
      /// <summary>
      /// The function that turns a list of binary digits into an int, supplied when the object is
      /// built.
      /// </summary>
      public FSharpFunc<FSharpList<int>,int> BinListToInt;
      internal BinListToChunksLoop(FSharpFunc<FSharpList<int>,int> BinListToInt) {
        this.BinListToInt = BinListToInt;
      }
    }
  }
}
