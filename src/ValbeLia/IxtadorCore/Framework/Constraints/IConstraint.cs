using System.Collections.Generic;

namespace ValbeLia.IxtadorCore.Framework.Constraints
{
    /// <summary>
    /// A rule on values of T. Verify gives the violations of the value; none, or null, means the
    /// value is valid.
    /// </summary>
    public interface IConstraint<in T>
    {
        IEnumerable<Violation> Verify(T value);
    }
}
