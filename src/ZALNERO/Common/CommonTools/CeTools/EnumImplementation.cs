using System;
using System.Collections.Generic;

namespace ZALNERO.Common.CommonTools.CeTools
{
    /// <summary>
    /// Class containing <see cref="Enum"/> helper function.
    /// </summary>
    public static class EnumImplementation
    {
        /// <summary>
        /// Gets the enumeration of values of the specified enum.
        /// Replacement for <see cref="Enum.GetValues"/>.
        /// </summary>
        /// <typeparam name="T">Type of the enumeration concerned.</typeparam>
        /// <returns>Enumeration of values of type T.</returns>
        /// <exception cref="ArgumentException">Type parameter is not an enum type.</exception>
        public static IEnumerable<T> GetValues<T>()
        {
            // The sequence is lazy, so a non-enum T throws ArgumentException on first enumeration.
            // Each named constant appears, including aliases that share a value.
            foreach (var item in Enum.GetValues(typeof(T)))
            {
                yield return (T)item;
            }
        }
    }
}
