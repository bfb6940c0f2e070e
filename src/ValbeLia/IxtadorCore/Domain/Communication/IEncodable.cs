using System.IO;

namespace ValbeLia.IxtadorCore.Domain.Communication
{
    /// <summary>
    /// Something that writes itself as text to an instrument.
    /// </summary>
    public interface IEncodable
    {
        void Encode(TextWriter textWriter);
    }
}
