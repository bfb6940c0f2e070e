using System.Collections.Generic;
using System.Linq;

namespace ValbeLia.IxtadorCore.Util
{
    public static class ObjectUtil
    {
        /// <summary>
        /// Combines the hash codes of the values in order; a null value counts as 0.
        /// </summary>
        public static int CalculateHashCode(params object[] values)
        {
            return CalculateHashCode((IEnumerable<object>)values);
        }

        public static int CalculateHashCode(this IEnumerable<object> values)
        {
            unchecked
            {
                var hashCode = 17;
                foreach (var value in values ?? Enumerable.Empty<object>())
                    hashCode = hashCode * 31 + (value == null ? 0 : value.GetHashCode());
                return hashCode;
            }
        }

        /// <summary>
        /// A new list holding the same items, so changes to either list leave the other alone.
        /// </summary>
        public static List<T> Clone<T>(this List<T> list)
        {
            return list == null ? null : new List<T>(list);
        }

        /// <summary>
        /// True when the value equals any of the candidates.
        /// </summary>
        public static bool EqualsOneOf<T>(T value, params T[] candidates)
        {
            return candidates != null && candidates.Any(candidate => Equals(value, candidate));
        }
    }
}
