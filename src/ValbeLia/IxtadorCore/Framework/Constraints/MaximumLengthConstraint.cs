using System.Collections.Generic;

namespace ValbeLia.IxtadorCore.Framework.Constraints
{
    /// <summary>
    /// A text must not be longer than the maximum length; no text at all is valid.
    /// </summary>
    public class MaximumLengthConstraint : IConstraint<string>
    {
        private readonly int maximumLength;

        public MaximumLengthConstraint(int maximumLength)
        {
            this.maximumLength = maximumLength;
        }

        public IEnumerable<Violation> Verify(string value)
        {
            if (value != null && value.Length > maximumLength)
                yield return new Violation(string.Format("'{0}' is longer than {1} characters.", value, maximumLength));
        }
    }
}
