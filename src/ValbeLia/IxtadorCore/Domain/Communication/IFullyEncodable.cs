using System.IO;

namespace ValbeLia.IxtadorCore.Domain.Communication
{
    /// <summary>
    /// Something that also reads itself back from the text it writes.
    /// </summary>
    public interface IFullyEncodable : IEncodable
    {
        void Decode(TextReader textReader);
    }
}
