using System;
using System.Collections.Generic;

namespace ValbeLia.IxtadorCore.Framework.Constraints
{
    /// <summary>
    /// The value must not be above the maximum; the maximum itself is valid.
    /// </summary>
    public class MaximumConstraint<T> : IConstraint<T> where T : IComparable<T>
    {
        private readonly T maximum;

        public MaximumConstraint(T maximum)
        {
            this.maximum = maximum;
        }

        public IEnumerable<Violation> Verify(T value)
        {
            if (value.CompareTo(maximum) > 0)
                yield return new Violation(string.Format("{0} is greater than the maximum {1}.", value, maximum));
        }
    }
}
