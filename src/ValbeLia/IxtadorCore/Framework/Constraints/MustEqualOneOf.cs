using System.Collections.Generic;
using System.Linq;

namespace ValbeLia.IxtadorCore.Framework.Constraints
{
    /// <summary>
    /// The value must equal one of the allowed values. The allowed values are read at each check,
    /// so a sequence that is filled later is seen in full.
    /// </summary>
    public class MustEqualOneOf<T> : IConstraint<T>
    {
        private readonly IEnumerable<T> allowedValues;

        public MustEqualOneOf(IEnumerable<T> allowedValues)
        {
            this.allowedValues = allowedValues ?? Enumerable.Empty<T>();
        }

        public IEnumerable<Violation> Verify(T value)
        {
            if (!allowedValues.Any(allowed => Equals(allowed, value)))
                yield return new Violation(string.Format("'{0}' is not one of the allowed values.", value));
        }
    }
}
