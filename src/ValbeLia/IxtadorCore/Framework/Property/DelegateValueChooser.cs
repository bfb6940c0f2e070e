using System;
using System.Collections.Generic;

namespace ValbeLia.IxtadorCore.Framework.Property
{
    /// <summary>
    /// Takes the initial values from another object, such as the one being copied; with no other
    /// object every value is its default and every list is empty.
    /// </summary>
    public class DelegateValueChooser<T> : IValueChooser<T>
    {
        private readonly T other;

        public DelegateValueChooser(T other = default(T))
        {
            this.other = other;
        }

        public Func<string, V> Choose<V>(Func<T, V> selector)
        {
            return name => other == null ? default(V) : selector(other);
        }

        public Func<string, List<I>> Choose<I>(Func<T, IEnumerable<I>> selector)
        {
            return name =>
                   {
                       var items = other == null ? null : selector(other);
                       return items == null ? new List<I>() : new List<I>(items);
                   };
        }
    }
}
