using System.Collections.Generic;
using System.Linq;

namespace ZALNERO.Common.CommonTools.CollectionTools {

    /// <summary>
    /// Contains extension methods for working with lists.
    /// Mainly for <see cref="IEnumerable"/> objects
    /// </summary>
    public static class EnumerableExtentions {
        /// <summary>
        /// Iterates depth first in a tree structure starting with the collection itself.
        /// </summary>
        /// <typeparam name="T">The type of the nodes in the tree</typeparam>
        /// <param name="collection">The collection this method is called onto</param>
        /// <param name="childrenFunc">
        /// A function used to get a new collection from a node.
        /// Shall return an <see cref="IEnumerable{T}"/> to iterate over.
        /// </param>
        /// <returns>A new enumerable</returns>
        public static IEnumerable<T> AsDepthFirstEnumerable<T>(
            this IEnumerable<T> collection,
            System.Func<T, IEnumerable<T>> childrenFunc) {
            // Pre-order: each top-level node is yielded before its subtree, and childrenFunc runs
            // only once the caller asks for the item after that node.
            foreach (var node in collection) {
                yield return node;

                // Each child's subtree is walked by the single-node overload, so each level of
                // depth adds one nested iterator.
                foreach (var childNode in childrenFunc(node).SelectMany(child => EnumerableTools.AsDepthFirstEnumerable(child, childrenFunc))) {
                    yield return childNode;
                }
            }
        }

        /// <summary>
        /// Appends a value onto the end of this IEnumerable.
        /// </summary>
        /// <typeparam name="TSource">The return type</typeparam>
        /// <param name="collection">The collection this method is called onto</param>
        /// <param name="value">The value to append to the end of the collection</param>
        /// <returns>A new enumerable</returns>
        public static IEnumerable<TSource> Append<TSource>(
            this IEnumerable<TSource> collection,
            TSource value) {
            foreach (var beforeEntry in collection) {
                yield return beforeEntry;
            }

            yield return value;
        }

        /// <summary>
        /// Prepends a value to the start of this IEnumerable.
        /// </summary>
        /// <typeparam name="TSource">The return type</typeparam>
        /// <param name="collection">The collection this method is called onto</param>
        /// <param name="value">The value to prepend to the start of the collection</param>
        /// <returns>A new enumerable</returns>
        public static IEnumerable<TSource> Prepend<TSource>(
            this IEnumerable<TSource> collection,
            TSource value) {
            yield return value;

            foreach (var afterEntry in collection) {
                yield return afterEntry;
            }
        }

        /// <summary>
        /// Performs the given action on all values of the collection
        /// </summary>
        /// <typeparam name="TSource">The data type of the collection</typeparam>
        /// <param name="collection">The collection this method is called onto</param>
        /// <param name="action">A function that accepts the data type of this collection</param>
        public static void ForEach<TSource>(this IEnumerable<TSource> collection, System.Action<TSource> action) {
            foreach (var element in collection) {
                action(element);
            }
        }

        /// <summary>
        /// Returns this collection as an array of the same type.
        /// </summary>
        /// <typeparam name="TSource">The data type of the collection</typeparam>
        /// <param name="collection">The collection this method is called onto</param>
        /// <returns>A new (or the previous) array</returns>
        public static TSource[] AsArray<TSource>(this IEnumerable<TSource> collection) {
            // An array input is returned as the same instance, so writing into the result also
            // writes into the source.
            return collection as TSource[] ?? collection.ToArray();
        }

        /// <summary>
        /// Converts this collection of <see cref="Tuple"/>s to a <see cref="Dictionary{TKey,TValue}"/>
        /// </summary>
        /// <typeparam name="T1">The data type of the key of the dictionary</typeparam>
        /// <typeparam name="T2">The data type of the value of the dictionary</typeparam>
        /// <param name="collection">The collection this method is called upon</param>
        /// <returns>A new dictionary</returns>
        public static Dictionary<T1, T2> ToDictionary<T1, T2>(this IEnumerable<Tuple<T1, T2>> collection) {
            // LINQ ToDictionary throws on a repeated or null Item1, so the first items must be
            // distinct and non-null.
            return collection.ToDictionary(tuple => tuple.Item1, tuple => tuple.Item2);
        }

        /// <summary>
        /// Checks if this <see cref="IEnumerable{T}"/> contains almost the same values as another <see cref="IEnumerable{T}"/>, except
        /// that they may be in a different order
        /// </summary>
        /// <typeparam name="TSource">The data type of the enumerable</typeparam>
        /// <param name="collection">The collection this message is called upon</param>
        /// <param name="otherCollection">The collection the left collection is compared to</param>
        /// <returns><see langword="true"/>, if both collections contain the same values</returns>
        public static bool SequenceEqualUnordered<TSource>(
            this IEnumerable<TSource> collection,
            IEnumerable<TSource> otherCollection) {
            // Both inputs are materialized once because they are counted and then scanned
            // repeatedly below.
            var collA = collection as TSource[] ?? collection.ToArray();
            var collB = otherCollection as TSource[] ?? otherCollection.ToArray();
            var length = collB.Count();

            // Check if the two sequences are the same length
            if (collA.Count() != length) {
                return false;
            }

            // Check if they contain the same values equally often
            var comparer = EqualityComparer<TSource>.Default;
            // Equal lengths plus equal counts for every distinct value of collA leave no room for
            // extra values in collB. Example: [1,1,2] against [1,2,2] fails on value 1, counted 2
            // versus 1. Each group rescans collB.
            if (collA.GroupBy(value => value).Any(group => group.Count() != collB.Count(value => comparer.Equals(value, group.Key)))) {
                return false;
            }

            return true;
        }

        /// <summary>
        ///  Similar to <see cref="Enumerable.Take{TSource}(System.Collections.Generic.IEnumerable{TSource},int)"/>,
        /// but if the collection contains less elements than requested, default values are returned
        /// </summary>
        /// <typeparam name="TSource">The data type of the enumerable</typeparam>
        /// <param name="collection">The collection this message is called upon</param>
        /// <param name="count">The number of elements to return</param>
        /// <returns>A new enumerable</returns>
        public static IEnumerable<TSource> AlwaysTake<TSource>(this IEnumerable<TSource> collection, int count) {
            var i = 0;

            // The counter rises for every source element, not only the taken ones, so the whole
            // source is always read and i ends as the source length.
            foreach (var source in collection.Where(source => i++ < count)) {
                yield return source;
            }

            // Pads only when the source was shorter: two items with count 4 give both items and
            // two defaults. A count of zero or less yields nothing.
            for (; i < count; i++) {
                yield return default(TSource);
            }
        }

        /// <summary>
        /// Checks if this collection contains two or more occurrences of the same value
        /// </summary>
        /// <typeparam name="TSource">The data type of the collection</typeparam>
        /// <param name="collection">The collection this method is executed upon</param>
        /// <returns><see langword="true"/>, if at least one value is duplicated, otherwise <see langword="false"/></returns>
        public static bool HasDuplicates<TSource>(this IEnumerable<TSource> collection) {
            var collA = collection as TSource[] ?? collection.ToArray();
            // Uses default equality; an empty or single-item collection gives false.
            return collA.Distinct().Count() != collA.Count();
        }

        /// <summary>
        /// Gets the index of the first element of the collection for which the given predicate returns <see langword="true"/>
        /// </summary>
        /// <typeparam name="TSource">The data type of the collection</typeparam>
        /// <param name="collection">The collection this method is called upon</param>
        /// <param name="predicate">A function that shall evaluate each field of this collection</param>
        /// <returns>The index of the value or <c>-1</c>, if no value could be found</returns>
        public static int IndexOf<TSource>(this IEnumerable<TSource> collection, System.Func<TSource, bool> predicate) {
            var index = 0;

            foreach (var element in collection) {
                if (predicate(element)) {
                    // The index is zero-based in enumeration order, and elements after the first
                    // match are never read.
                    return index;
                }

                index++;
            }

            return -1;
        }

        /// <summary>
        /// Joins an <see cref="IEnumerable{TSource}"/>, calling <see cref="object.ToString()"/> on values
        /// </summary>
        /// <typeparam name="TSource">The data type of the collection contents</typeparam>
        /// <param name="collection">The collection this method is called upon</param>
        /// <param name="separator">The separator for the values</param>
        /// <returns>The joined string</returns>
        public static string StringJoin<TSource>(this IEnumerable<TSource> collection, string separator) {
            // A null element throws because ToString is called on it directly. An empty collection
            // gives an empty string.
            return string.Join(separator, collection.Select(source => source.ToString()).ToArray());
        }

        /// <summary>
        /// Returns whether this collection is <see langword="null"/> or contains no elements
        /// </summary>
        /// <typeparam name="TSource">The data type of the collection contents</typeparam>
        /// <param name="collection">The collection this method is called upon</param>
        /// <returns><see langword="true"/> if <paramref name="collection"/> is <see langword="null"/>
        /// or if there is no element in the collection. Otherwise <see langword="false"/></returns>
        public static bool IsNullOrEmpty<TSource>(this IEnumerable<TSource> collection) {
            // Any starts enumerating, so a lazy source produces its first element during this
            // check.
            return collection == null || !collection.Any();
        }

        /// <summary>
        /// Splits this collection into a new collection where the elements of this collection are split
        /// into collections that have maximal the provided size
        /// </summary>
        /// <typeparam name="TSource">The data type of the collection contents</typeparam>
        /// <param name="collection">The collection this method is called upon</param>
        /// <param name="size">The maximum size of each new collection</param>
        /// <returns>The split up list of lists of elements</returns>
        public static IEnumerable<IEnumerable<TSource>> Split<TSource>(this IEnumerable<TSource> collection, int size) {
            var newCollection = new List<TSource>();
            var i = 0;

            // Example: five items with size 2 give [a, b], [c, d], [e].
            foreach (var element in collection) {
                newCollection.Add(element);

                // With a size of zero or less this test never passes, so every element gets a
                // chunk of its own.
                if (++i < size) {
                    continue;
                }

                yield return newCollection;
                // A fresh list after each yield keeps chunks already handed out from changing.
                newCollection = new List<TSource>();
                i = 0;
            }

            // Emits the final short chunk. Empty input gives no chunks at all.
            if (i > 0) {
                yield return newCollection;
            }
        }

        /// <summary>
        /// Gets the raw hex string of an <see langword="byte"/> enumerable, formatted to 2 symbols
        /// </summary>
        /// <param name="data">The collection of bytes</param>
        /// <returns>The hex string of the data</returns>
        public static string ToRawString(this IEnumerable<byte> data) {
            // Two lowercase hex digits per byte, no separator: bytes 10 and 255 give "0aff". No
            // bytes give an empty string.
            return string.Join("", data.Select(b => b.ToString("x2")).ToArray());
        }
    }
}
