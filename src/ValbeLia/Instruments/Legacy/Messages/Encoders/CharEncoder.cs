/*
 * Encodes a char as exactly one character and decodes one character back. A null reader gives a
 * space.
 */
using System.IO;
using ValbeLia.IxtadorCore.Domain.Communication;

namespace ValbeLia.Instruments.Legacy.Messages.Encoders
{
    public class CharEncoder : IEncoder<char>
    {
        private const char DefaultValue = ' ';


        public int NumberOfCharacters
        {
            get { return 1; }
        }


        public void Encode(TextWriter textWriter, char value)
        {
            textWriter.Write(value);
        }


        public char Decode(TextReader textReader)
        {
            if (textReader == null)
                return DefaultValue;
            return (char)textReader.Read();
        }
    }
}
