using System;

namespace ValbeLia.IxtadorCore.Domain.Communication
{
    /// <summary>
    /// Thrown when the text read is not the message that decodes it.
    /// </summary>
    public class IncompatibleStreamContentException : Exception
    {
        public IncompatibleStreamContentException()
            : base("The stream does not hold content of the expected kind.")
        {
        }
    }
}
