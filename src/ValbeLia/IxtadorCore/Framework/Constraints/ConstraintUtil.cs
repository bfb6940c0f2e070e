using System.Linq;

namespace ValbeLia.IxtadorCore.Framework.Constraints
{
    public static class ConstraintUtil
    {
        /// <summary>
        /// Gives the value back when it satisfies the constraint, or when there is no constraint;
        /// otherwise throws a ConstraintViolationException.
        /// </summary>
        public static T Verify<T>(IConstraint<T> constraint, T value)
        {
            if (constraint == null)
                return value;
            var violations = constraint.Verify(value);
            if (violations != null)
            {
                var found = violations.ToList();
                if (found.Count > 0)
                    throw new ConstraintViolationException(found);
            }
            return value;
        }
    }
}
