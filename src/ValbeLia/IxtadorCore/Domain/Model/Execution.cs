using ValbeLia.IxtadorCore.Framework;

namespace ValbeLia.IxtadorCore.Domain.Model
{
    /// <summary>
    /// How a test was run. No member is named by the callers yet; values come only from stored
    /// data or copies.
    /// </summary>
    public sealed class Execution : Enumeration<Execution>
    {
        private Execution(string moniker)
            : base(moniker)
        {
        }
    }
}
