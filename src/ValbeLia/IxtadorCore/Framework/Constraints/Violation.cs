namespace ValbeLia.IxtadorCore.Framework.Constraints
{
    /// <summary>
    /// One rule that a value breaks, described for the user.
    /// </summary>
    public class Violation
    {
        public Violation(string message)
        {
            Message = message;
        }

        public string Message { get; private set; }
    }
}
