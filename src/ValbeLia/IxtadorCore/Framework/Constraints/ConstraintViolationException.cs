using System.Collections.Generic;
using System.Linq;

namespace ValbeLia.IxtadorCore.Framework.Constraints
{
    /// <summary>
    /// Thrown when a value breaks a constraint; the message lists every violation found.
    /// </summary>
    public class ConstraintViolationException : FrameworkException
    {
        public ConstraintViolationException(IEnumerable<Violation> violations)
            : base(string.Join(" ", violations.Select(violation => violation.Message)))
        {
        }
    }
}
