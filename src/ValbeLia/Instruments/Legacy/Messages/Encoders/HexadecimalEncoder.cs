/*
 * Writes an int as a fixed-width uppercase hex field, optionally with leading zeros shown as
 * spaces. It reads such a field back, treating wider fields as signed.
 */
using System.Globalization;
using System.IO;
using ValbeLia.IxtadorCore.Domain.Communication;
using ValbeLia.IxtadorCore.Framework;
using ValbeLia.IxtadorCore.Util;

namespace ValbeLia.Instruments.Legacy.Messages.Encoders
{
    public class HexadecimalEncoder : IEncoder<int>
    {
        private readonly int numberOfCharacters;
        private readonly string format;
        private readonly bool elideLeadingZeros;


        public HexadecimalEncoder(int numberOfCharacters, bool elideLeadingZeros = false)
        {
            if (numberOfCharacters <= 0)
                throw new FrameworkException("The number of characters must be greater than 0.");
            this.numberOfCharacters = numberOfCharacters;
            this.elideLeadingZeros = elideLeadingZeros;
            // For width 4 this is "X4", which pads with zeros to four digits but does not cut
            // longer values.
            format = string.Format("X{0}", numberOfCharacters);
        }


        public int NumberOfCharacters
        {
            get { return numberOfCharacters; }
        }


        public void Encode(TextWriter textWriter, int value)
        {
            string encodedCharacters = value.ToString(format);
            // A negative int formats as eight two's complement digits, so only the low digits are
            // kept. For example, -1 with width 4 gives "FFFFFFFF", which becomes "FFFF".
            if ((value < 0) && (encodedCharacters.Length > numberOfCharacters))
                encodedCharacters = encodedCharacters.Substring(encodedCharacters.Length - numberOfCharacters,
                                                                numberOfCharacters);
            if (elideLeadingZeros)
                encodedCharacters = StringUtil.ReplaceLeading(encodedCharacters, '0', ' ');

            // Quick fix: when every digit was elided, keep a single zero
            if (encodedCharacters.Length > 0 && encodedCharacters[encodedCharacters.Length - 1] == ' ')
                encodedCharacters = "0";
            
            textWriter.Write(StringUtil.TrimPad(encodedCharacters, numberOfCharacters));
        }


        public int Decode(TextReader textReader)
        {
            if (textReader == null)
                return 0;
            // From four digits up, parsed as a two's complement value numberOfCharacters digits wide, so
            // "FFFF" decodes to -1; narrower fields are unsigned.
            long value = long.Parse(StreamUtil.ReadCharacters(textReader, numberOfCharacters),
                                    NumberStyles.AllowLeadingWhite | NumberStyles.AllowHexSpecifier);
            int bits = 4 * numberOfCharacters;
            // With width 5, "80000" is 524288 and has bit 19 set, so it becomes 524288 - 1048576 =
            // -524288. With width 8 no adjustment is made, but "FFFFFFFF" still comes back as -1
            // through the unchecked cast.
            if (bits >= 16 && bits < 32 && (value & (1L << (bits - 1))) != 0)
                value -= 1L << bits;
            return unchecked((int)value);
        }
    }
}
