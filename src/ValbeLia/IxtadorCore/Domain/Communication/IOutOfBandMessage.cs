namespace ValbeLia.IxtadorCore.Domain.Communication
{
    /// <summary>
    /// A message that is sent as it encodes, without the channel's framing.
    /// </summary>
    public interface IOutOfBandMessage : IMessage
    {
    }
}
