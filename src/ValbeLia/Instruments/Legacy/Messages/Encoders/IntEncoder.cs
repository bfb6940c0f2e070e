/*
 * Writes an int as fixed-width decimal text, with a leading minus sign for negative values. It
 * reads such text back, returning 0 when the text cannot be parsed.
 */
using System;
using System.IO;
using ValbeLia.IxtadorCore.Domain.Communication;
using ValbeLia.IxtadorCore.Util;
using log4net;

namespace ValbeLia.Instruments.Legacy.Messages.Encoders
{
    public class IntEncoder : IEncoder<int>
    {
        private static readonly Type ClassType = typeof(IntEncoder);
        private static readonly ILog Logger = LogManager.GetLogger(ClassType);
        private const int DefaultValue = 0;
        private readonly int numberOfCharacters;


        public IntEncoder(int numberOfCharacters)
        {
            this.numberOfCharacters = numberOfCharacters;
        }


        public int NumberOfCharacters
        {
            get { return numberOfCharacters; }
        }


        public virtual void Encode(TextWriter textWriter, int value)
        {
            // For int.MinValue, Math.Abs throws OverflowException.
            var intValue = Math.Abs(value);
            // The minus sign takes one of the field's characters. For example, -42 with width 4 is
            // "-" followed by "42" fitted to 3 characters.
            textWriter.Write(value < 0
                                 ? "-" + StringUtil.TrimPad(intValue.ToString("G"), numberOfCharacters - 1)
                                 : StringUtil.TrimPad(intValue.ToString("G"), numberOfCharacters));
        }


        public virtual int Decode(TextReader textReader)
        {
            if (textReader == null)
                return DefaultValue;
            int? value = Convert(StreamUtil.ReadCharacters(textReader, numberOfCharacters));
            return value ?? DefaultValue;
        }


        public static int? Convert(string characters)
        {
            try
            {
                // int.Parse allows surrounding whitespace, so "-  7" gives -7. Empty or null text
                // throws inside the try, so it is caught and turned into null, as is unparsable
                // text.
                return characters[0] == '-' ? -int.Parse(characters.Substring(1)) : int.Parse(characters);
            }
            catch (Exception)
            {
                Logger.DebugFormat("failed to parse '{0}' into a meaningful integer value", characters);
                return null;
            }
        }
    }
}
