namespace ValbeLia.IxtadorCore.Domain.Communication
{
    /// <summary>
    /// One message exchanged with an instrument.
    /// </summary>
    public interface IMessage : IEncodable
    {
    }
}
