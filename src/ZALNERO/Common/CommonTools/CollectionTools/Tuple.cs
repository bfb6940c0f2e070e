namespace ZALNERO.Common.CommonTools.CollectionTools
{
    /// <summary>
    /// Tuple class with 1 member.
    /// </summary>
    /// <typeparam name="T1">Type of the member T1.</typeparam>
    public class Tuple<T1>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Tuple&lt;T1&gt;"/> class.
        /// </summary>
        /// <param name="item1">Value of member 1.</param>
        public Tuple(T1 item1)
        {
            // A mutable reference type with no equality override, so two instances holding equal
            // items are not Equal, and dictionary keys match by reference. Changing a member after
            // use as a key does not relocate the entry.
            this.Item1 = item1;
        }

        /// <summary>
        /// Gets or sets the item1.
        /// </summary>
        /// <value>The item1.</value>
        public T1 Item1 { get; set; }
    }

    /// <summary>
    /// Tuple with 2 members.
    /// </summary>
    /// <typeparam name="T1">Type of member 1 of tuple.</typeparam>
    /// <typeparam name="T2">Type of member 2 of tuple.</typeparam>
    public class Tuple<T1, T2>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Tuple&lt;T1, T2&gt;"/> class.
        /// </summary>
        /// <param name="item1">Value of tuple member 1.</param>
        /// <param name="item2">Value of tuple member 2.</param>
        public Tuple(T1 item1, T2 item2)
        {
            // Same rules as the one-item holder. With System also imported, Tuple<T1, T2> is
            // ambiguous against System.Tuple and fails to compile unless qualified or aliased.
            this.Item1 = item1;
            this.Item2 = item2;
        }

        /// <summary>
        /// Gets or sets the item1.
        /// </summary>
        /// <value>The item1.</value>
        public T1 Item1 { get; set; }

        /// <summary>
        /// Gets or sets the item2.
        /// </summary>
        /// <value>The item2.</value>
        public T2 Item2 { get; set; }
    }

    /// <summary>
    /// Tuple class with 3 members.
    /// </summary>
    /// <typeparam name="T1">Type of member 1 of tuple.</typeparam>
    /// <typeparam name="T2">Type of member 2 of tuple.</typeparam>
    /// <typeparam name="T3">Type of member 3 of tuple.</typeparam>
    public class Tuple<T1, T2, T3>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Tuple&lt;T1, T2, T3&gt;"/> class.
        /// </summary>
        /// <param name="item1">Value of tuple member 1.</param>
        /// <param name="item2">Value of tuple member 2.</param>
        /// <param name="item3">Value of tuple member 3.</param>
        public Tuple(T1 item1, T2 item2, T3 item3)
        {
            // Same equality and naming rules as the two-item holder. The items are plain settable
            // properties with no validation, so null is accepted for reference types.
            this.Item1 = item1;
            this.Item2 = item2;
            this.Item3 = item3;
        }

        /// <summary>
        /// Gets or sets the item1.
        /// </summary>
        /// <value>The item1.</value>
        public T1 Item1 { get; set; }

        /// <summary>
        /// Gets or sets the item2.
        /// </summary>
        /// <value>The item2.</value>
        public T2 Item2 { get; set; }

        /// <summary>
        /// Gets or sets the item3.
        /// </summary>
        /// <value>The item3.</value>
        public T3 Item3 { get; set; }
    }
}
