namespace ValbeLia.IxtadorCore.Domain.Model
{
    /// <summary>
    /// An instrument that produces tests.
    /// </summary>
    public interface IDevice
    {
    }
}
