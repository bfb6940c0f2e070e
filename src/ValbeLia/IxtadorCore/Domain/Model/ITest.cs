namespace ValbeLia.IxtadorCore.Domain.Model
{
    /// <summary>
    /// One test result.
    /// </summary>
    public interface ITest : IKind
    {
    }
}
