using System.IO;

namespace ValbeLia.IxtadorCore.Domain.Communication
{
    /// <summary>
    /// Writes and reads values of T in a fixed number of characters.
    /// </summary>
    public interface IEncoder<T>
    {
        int NumberOfCharacters { get; }

        void Encode(TextWriter textWriter, T value);

        T Decode(TextReader textReader);
    }
}
