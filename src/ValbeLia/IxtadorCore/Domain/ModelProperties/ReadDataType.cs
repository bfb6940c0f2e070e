using ValbeLia.IxtadorCore.Framework;

namespace ValbeLia.IxtadorCore.Domain.ModelProperties
{
    /// <summary>
    /// How data is read from an instrument. No member is named by the callers yet.
    /// </summary>
    public sealed class ReadDataType : Enumeration<ReadDataType>
    {
        private ReadDataType(string moniker)
            : base(moniker)
        {
        }
    }
}
