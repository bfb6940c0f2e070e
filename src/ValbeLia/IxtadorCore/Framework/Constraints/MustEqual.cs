/*
 * Passes only a value equal to the single expected value fixed when the constraint is built.
 */
using System.Collections.Generic;

namespace ValbeLia.IxtadorCore.Framework.Constraints
{
    /// <summary>
    /// The value must equal the one fixed value.
    /// </summary>
    public class MustEqual<T> : IConstraint<T>
    {
        private readonly T expected;

        public MustEqual(T expected)
        {
            this.expected = expected;
        }

        public IEnumerable<Violation> Verify(T value)
        {
            // Static object.Equals treats two nulls as equal, so null passes only when null is
            // expected; e.g. expected 3 and value 4 gives "'4' must equal '3'."
            if (!Equals(expected, value))
                yield return new Violation(string.Format("'{0}' must equal '{1}'.", value, expected));
        }
    }
}
