using System.Collections.Generic;
using System.Linq;

namespace ZALNERO.Common.CommonTools.CollectionTools {

    /// <summary>
    /// Contains static methods used for <see cref="IEnumerable"/>s.
    /// For extension methods use <see cref="EnumerableExtentions"/>
    /// </summary>
    public static class EnumerableTools {
        /// <summary>
        /// Concats a variable number of <see cref="IEnumerable{TSource}"/>s together.
        /// The resulting enumerable contains all values from the input enumerables in the same order they were
        /// provided.
        /// </summary>
        /// <typeparam name="TSource">The data type of the enumerables</typeparam>
        /// <param name="enumerables">An array of enumerables</param>
        /// <returns>The new enumerable</returns>
        public static IEnumerable<TSource> Concat<TSource>(params IEnumerable<TSource>[] enumerables) {
            // Lazy: the sources are read only when the result is enumerated, and a null entry in
            // the array fails only when it is reached.
            return enumerables.SelectMany(enumerable => enumerable);
        }

        /// <summary>
        /// Performs a recursive depth first search on all nodes of the tree starting at <paramref name="head"/>.
        /// Gets a new collection for each individual node by calling the <paramref name="childrenFunc"/> on each node
        /// </summary>
        /// <typeparam name="T">The data type of the nodes</typeparam>
        /// <param name="head">The head node of the tree</param>
        /// <param name="childrenFunc">
        /// A function used to get a new collection from a node.
        /// Shall return an <see cref="IEnumerable{T}"/> to iterate over.
        /// </param>
        /// <returns><see cref="IEnumerable{T}"/> to iterate over all nodes of the tree</returns>
        public static IEnumerable<T> AsDepthFirstEnumerable<T>(T head,
            System.Func<T, IEnumerable<T>> childrenFunc) {
            // Pre-order: a node comes before its children, which keep the order childrenFunc
            // returns.
            yield return head;

            foreach (var node in childrenFunc(head).SelectMany(node => AsDepthFirstEnumerable(node, childrenFunc))) {
                yield return node;
            }
        }

        /// <summary>
        /// Performs a breadth first search on all nodes of the tree starting at <paramref name="head"/>.
        /// Gets a new collection for each individual node by calling the <paramref name="childrenFunc"/> on each node
        /// </summary>
        /// <typeparam name="T">The data type of the nodes</typeparam>
        /// <param name="head">The head node of the tree</param>
        /// <param name="childrenFunc">
        /// A function used to get a new collection from a node.
        /// Shall return an <see cref="IEnumerable{T}"/> to iterate over.
        /// </param>
        /// <returns><see cref="IEnumerable{T}"/> to iterate over all nodes of the tree</returns>
        public static IEnumerable<T> AsBreadthFirstEnumerable<T>(T head,
            System.Func<T, IEnumerable<T>> childrenFunc) {
            // The walk reads its own output. The recursive call replays the same node order one
            // step behind, and each replayed node has its children emitted here, giving level
            // order. childrenFunc is therefore called again at every nesting level and must return
            // the same children each time.
            yield return head;

            var lastHead = head;

            foreach (var node in AsBreadthFirstEnumerable(head, childrenFunc)) {
                foreach (var childNode in childrenFunc(node)) {
                    yield return childNode;

                    // lastHead is always the most recently emitted node.
                    lastHead = childNode;
                }

                // If the node just processed is the newest node emitted, no unprocessed nodes
                // remain. Example: head with leaf children a, b emits head, a, b and stops after
                // processing b. Nodes must differ under Equals, or the walk may end early. A null
                // node throws here.
                if (lastHead.Equals(node)) {
                    yield break;
                }
            }
        }

        /// <summary>
        /// Performs the given action on both collections. Items are being read out concurrently.
        /// </summary>
        /// <typeparam name="T1">The data type of the first collection</typeparam>
        /// <typeparam name="T2">The data type of the second collection</typeparam>
        /// <param name="collection1">The first collection</param>
        /// <param name="collection2">The second collection</param>
        /// <param name="action">The function that shall be called on each entry</param>
        /// <exception cref="IndexOutOfRangeException">Thrown if <paramref name="collection2"/> is shorter than <paramref name="collection1"/></exception>
        public static void ForEach2<T1, T2>(IEnumerable<T1> collection1, IEnumerable<T2> collection2,
            System.Action<T1, T2> action) {
            // collection2 may be longer; its remaining items are ignored. When the length check
            // throws, the actions for earlier pairs have already run.
            var enum2 = collection2.GetEnumerator();

            foreach (var entry in collection1) {
                if (!enum2.MoveNext()) {
                    throw new System.IndexOutOfRangeException("Second collection is smaller than the first.");
                }

                action(entry, enum2.Current);
            }
        }

        /// <summary>
        /// Three-list form of ForEach2. The second list is checked before the third, and either
        /// running short throws after the earlier actions have run.
        /// </summary>
        public static void ForEach3<T1, T2, T3>(IEnumerable<T1> collection1, IEnumerable<T2> collection2,
            IEnumerable<T3> collection3, System.Action<T1, T2, T3> action) {
            var enum2 = collection2.GetEnumerator();
            var enum3 = collection3.GetEnumerator();

            foreach (var entry in collection1) {
                if (!enum2.MoveNext()) {
                    throw new System.IndexOutOfRangeException("Second collection is smaller than the first.");
                }

                if (!enum3.MoveNext()) {
                    throw new System.IndexOutOfRangeException("Third collection is smaller than the first.");
                }

                action(entry, enum2.Current, enum3.Current);
            }
        }

        /// <summary>
        /// Combines two collections into a single one, pairwise.
        /// If the second collection is shorter than the first, an exception is thrown.
        /// </summary>
        /// <typeparam name="T1">The data type of the first collection</typeparam>
        /// <typeparam name="T2">The data type of the second collection</typeparam>
        /// <param name="collection1">The first collection</param>
        /// <param name="collection2">The second collection</param>
        /// <returns>An <see cref="IEnumerable{T}"/> with length of <paramref name="collection1"/> that contains the combined values of both collections</returns>
        /// <exception cref="IndexOutOfRangeException">Thrown if <paramref name="collection2"/> is shorter than <paramref name="collection1"/></exception>
        public static IEnumerable<Tuple<T1, T2>> Combine<T1, T2>(IEnumerable<T1> collection1,
            IEnumerable<T2> collection2) {
            // Runs lazily: the enumerator is taken on the first MoveNext, and a short second list
            // throws only when enumeration reaches the missing item. Each enumeration restarts
            // both lists.
            var enum2 = collection2.GetEnumerator();

            foreach (var entry in collection1) {
                if (!enum2.MoveNext()) {
                    throw new System.IndexOutOfRangeException("Second collection is smaller than the first.");
                }

                yield return new Tuple<T1, T2>(entry, enum2.Current);
            }
        }

        /// <summary>
        /// Combines three collections into a single one, pairwise.
        /// If the second or third collection is shorter than the first, an exception is thrown.
        /// </summary>
        /// <typeparam name="T1">The data type of the first collection</typeparam>
        /// <typeparam name="T2">The data type of the second collection</typeparam>
        /// <typeparam name="T3">The data type of the third collection</typeparam>
        /// <param name="collection1">The first collection</param>
        /// <param name="collection2">The second collection</param>
        /// <param name="collection3">The third collection</param>
        /// <returns>An <see cref="IEnumerable{T}"/> with length of <paramref name="collection1"/> that contains the combined values of all collections</returns>
        /// <exception cref="IndexOutOfRangeException">Thrown if <paramref name="collection2"/> or <paramref name="collection3"/> is shorter than <paramref name="collection1"/></exception>
        public static IEnumerable<Tuple<T1, T2, T3>> Combine<T1, T2, T3>(IEnumerable<T1> collection1,
            IEnumerable<T2> collection2, IEnumerable<T3> collection3) {
            // The second list is checked before the third, so when both are short the second-list
            // message is reported.
            var enum2 = collection2.GetEnumerator();
            var enum3 = collection3.GetEnumerator();

            foreach (var entry in collection1) {
                if (!enum2.MoveNext()) {
                    throw new System.IndexOutOfRangeException("Second collection is smaller than the first.");
                }

                if (!enum3.MoveNext()) {
                    throw new System.IndexOutOfRangeException("Third collection is smaller than the first.");
                }

                yield return new Tuple<T1, T2, T3>(entry, enum2.Current, enum3.Current);
            }
        }

        /// <summary>
        /// Creates an enumerable by calling the <paramref name="childFunc"/> <paramref name="length"/> times
        /// </summary>
        /// <typeparam name="T">The data type of the enumerable elements</typeparam>
        /// <param name="length">The number of iterations it shall do</param>
        /// <param name="childFunc">A function to create elements in the enumerable</param>
        /// <returns>A new <see cref="IEnumerable{T}"/></returns>
        public static IEnumerable<T> CreateEnumerable<T>(int length, System.Func<T> childFunc) {
            // Lazy: childFunc runs once per element on every enumeration, so enumerating twice
            // calls it 2 × length times. A length of zero or less yields nothing.
            int i;

            for (i = 0; i < length; i++) {
                yield return childFunc();
            }
        }
    }
}
