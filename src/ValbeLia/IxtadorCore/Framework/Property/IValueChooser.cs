using System;
using System.Collections.Generic;

namespace ValbeLia.IxtadorCore.Framework.Property
{
    /// <summary>
    /// Decides where the initial values of an object's properties come from. Each choice gives a
    /// function of the property name, which the property factory calls.
    /// </summary>
    public interface IValueChooser<out T>
    {
        Func<string, V> Choose<V>(Func<T, V> selector);

        /// <summary>
        /// A list choice always gives a list of its own, never one shared with the source.
        /// </summary>
        Func<string, List<I>> Choose<I>(Func<T, IEnumerable<I>> selector);
    }
}
