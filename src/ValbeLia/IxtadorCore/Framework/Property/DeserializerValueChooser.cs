using System;
using System.Collections.Generic;

namespace ValbeLia.IxtadorCore.Framework.Property
{
    /// <summary>
    /// Takes the initial values from serialized data, each under its property name. A subclass
    /// can convert data of an older version in OnCompletion, which the owner calls once all its
    /// properties exist.
    /// </summary>
    public class DeserializerValueChooser<T> : IValueChooser<T>
    {
        private readonly IObjectSource objectSource;

        public DeserializerValueChooser(IObjectSource objectSource)
        {
            this.objectSource = objectSource;
        }

        public Func<string, V> Choose<V>(Func<T, V> selector)
        {
            return name =>
                   {
                       V value;
                       objectSource.Choose(name, out value);
                       return value;
                   };
        }

        /// <summary>
        /// A list missing from the data gives an empty list.
        /// </summary>
        public Func<string, List<I>> Choose<I>(Func<T, IEnumerable<I>> selector)
        {
            return name =>
                   {
                       List<I> items;
                       objectSource.Choose(name, out items);
                       return items ?? new List<I>();
                   };
        }

        public virtual void OnCompletion(T owner)
        {
        }
    }
}
