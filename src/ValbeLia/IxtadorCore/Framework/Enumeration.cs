using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ValbeLia.IxtadorCore.Framework
{
    /// <summary>
    /// Base of the domain enumerations: a closed set of singleton instances, each named by a
    /// moniker. Instances compare by reference, so two members may share a moniker and still be
    /// told apart. Values keeps the instances in creation order.
    /// </summary>
    public abstract class Enumeration<T> where T : Enumeration<T>
    {
        private static readonly List<T> values = new List<T>();
        private static T defaultValue;

        private readonly string linguaFranca;

        protected Enumeration(string moniker)
            : this(moniker, null)
        {
        }

        protected Enumeration(string moniker, string linguaFranca)
        {
            Moniker = moniker;
            this.linguaFranca = linguaFranca;
            lock (values)
                values.Add((T)this);
        }

        /// <summary>
        /// The name of this instance, as it is stored and converted.
        /// </summary>
        public string Moniker { get; private set; }

        /// <summary>
        /// Set by the static constructor of T; reading it first runs that constructor.
        /// </summary>
        public static T DefaultValue
        {
            get
            {
                EnsureInitialized();
                return defaultValue;
            }
            protected set { defaultValue = value; }
        }

        /// <summary>
        /// Every instance of T in creation order.
        /// </summary>
        public static IEnumerable<T> Values
        {
            get
            {
                EnsureInitialized();
                lock (values)
                    return values.ToList();
            }
        }

        /// <summary>
        /// Gives the first instance with the given moniker, or null when there is none.
        /// </summary>
        public static T Convert(string moniker)
        {
            return Values.FirstOrDefault(value => value.Moniker == moniker);
        }

        public override string ToString()
        {
            return linguaFranca ?? Moniker;
        }

        /// <summary>
        /// The members are static fields of T, so T's static constructor must have run before the
        /// list is read; a reference to Enumeration&lt;T&gt; alone does not run it.
        /// </summary>
        private static void EnsureInitialized()
        {
            RuntimeHelpers.RunClassConstructor(typeof(T).TypeHandle);
        }
    }
}
