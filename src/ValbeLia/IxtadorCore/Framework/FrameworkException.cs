using System;

namespace ValbeLia.IxtadorCore.Framework
{
    /// <summary>
    /// Raised by the framework and its users for a failure of the product's own rules.
    /// </summary>
    public class FrameworkException : Exception
    {
        public FrameworkException(string message)
            : base(message)
        {
        }

        public FrameworkException(string format, params object[] args)
            : base(string.Format(format, args))
        {
        }
    }
}
