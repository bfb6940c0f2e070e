/*
 * Reports one violation when the value is null; for a non-nullable value type it never reports
 * any.
 */
using System.Collections.Generic;

namespace ValbeLia.IxtadorCore.Framework.Constraints
{
    /// <summary>
    /// The value must be given.
    /// </summary>
    public class NotNullConstraint<T> : IConstraint<T>
    {
        public IEnumerable<Violation> Verify(T value)
        {
            if (value == null)
                yield return new Violation("A value is mandatory.");
        }
    }
}
