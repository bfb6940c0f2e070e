namespace ValbeLia.IxtadorCore.Domain.Communication
{
    /// <summary>
    /// Gives the encoder for values of a type.
    /// </summary>
    public interface IEncoderFactory
    {
        IEncoder<T> CreateEncoder<T>();
    }
}
