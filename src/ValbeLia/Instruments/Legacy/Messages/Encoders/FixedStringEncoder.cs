/*
 * A dictionary encoder whose keys are fixed-width strings. Key reading and the width both come
 * from a StringEncoder built with the given character count. The protected constructor means only
 * subclasses, which fill the table, can create one.
 */
using System.IO;

namespace ValbeLia.Instruments.Legacy.Messages.Encoders
{
    public class FixedStringEncoder<TValue> : DictionaryEncoder<string, TValue>
    {
        private readonly StringEncoder stringEncoder;


        protected FixedStringEncoder(int numberOfCharacters)
        {
            stringEncoder = new StringEncoder(numberOfCharacters);
        }


        public override int NumberOfCharacters
        {
            get { return stringEncoder.NumberOfCharacters; }
        }


        protected override string ReadKey(TextReader reader)
        {
            return stringEncoder.Decode(reader);
        }
    }
}
