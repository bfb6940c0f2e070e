using System;
using System.Collections.Generic;

namespace ValbeLia.IxtadorCore.Framework.Constraints
{
    /// <summary>
    /// The value must not be below the minimum; the minimum itself is valid.
    /// </summary>
    public class MinimumConstraint<T> : IConstraint<T> where T : IComparable<T>
    {
        private readonly T minimum;

        public MinimumConstraint(T minimum)
        {
            this.minimum = minimum;
        }

        public IEnumerable<Violation> Verify(T value)
        {
            if (value.CompareTo(minimum) < 0)
                yield return new Violation(string.Format("{0} is less than the minimum {1}.", value, minimum));
        }
    }
}
