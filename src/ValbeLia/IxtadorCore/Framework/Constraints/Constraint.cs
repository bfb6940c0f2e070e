using System.Collections.Generic;
using System.Linq;

namespace ValbeLia.IxtadorCore.Framework.Constraints
{
    /// <summary>
    /// Combines constraints: a value must satisfy every one of them, and the violations of all of
    /// them are reported.
    /// </summary>
    public class Constraint<T> : IConstraint<T>
    {
        private readonly List<IConstraint<T>> constraints;

        public Constraint(params IConstraint<T>[] constraints)
            : this((IEnumerable<IConstraint<T>>)constraints)
        {
        }

        public Constraint(IEnumerable<IConstraint<T>> constraints)
        {
            this.constraints = constraints == null
                                   ? new List<IConstraint<T>>()
                                   : constraints.Where(constraint => constraint != null).ToList();
        }

        public IEnumerable<Violation> Verify(T value)
        {
            return constraints.SelectMany(constraint => constraint.Verify(value) ?? Enumerable.Empty<Violation>()).ToList();
        }
    }
}
