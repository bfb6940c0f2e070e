/*
 * Converts doubles to and from fixed-width decimal text, storing each value as a whole multiple of
 * the scale. Decode reads exactly NumberOfCharacters characters and passes them to the static
 * Convert, which multiplies the parsed number by the scale; a null reader or text that will not
 * parse gives NaN.
 */
using System;
using System.IO;
using ValbeLia.IxtadorCore.Domain.Communication;
using ValbeLia.IxtadorCore.Util;
using log4net;

namespace ValbeLia.Instruments.Legacy.Messages.Encoders
{
    public class DoubleEncoder : IEncoder<double>
    {
        private static readonly Type ClassType = typeof(DoubleEncoder);
        private static readonly ILog Logger = LogManager.GetLogger(ClassType);
        /// <summary>
        /// Field width; Encode pads or trims to it and Decode reads exactly this many characters.
        /// </summary>
        private readonly int numberOfCharacters;
        /// <summary>
        /// Value of one unit in the text, so scale 0.01 stores 1.25 as 125 and reads "125" back as
        /// 1.25.
        /// </summary>
        private readonly double scale;


        public DoubleEncoder(int numberOfCharacters, double scale)
        {
            this.numberOfCharacters = numberOfCharacters;
            this.scale = scale;
        }


        public int NumberOfCharacters
        {
            get { return numberOfCharacters; }
        }


        /// <summary>
        /// Stores value / scale, truncated toward zero. A minus sign takes one column; for example
        /// -1.25 at scale 0.01 with width 5 gives "-" followed by 125 padded to 4.
        /// </summary>
        public void Encode(TextWriter textWriter, double value)
        {
            // The division is done in decimal, then cast to int, which drops any fraction.
            var intValue = Math.Abs((int)((decimal)value / (decimal)scale));
            textWriter.Write(
                value < 0 ? "-" + StringUtil.TrimPad(intValue.ToString("G"), numberOfCharacters - 1) : StringUtil.TrimPad(intValue.ToString("G"), numberOfCharacters));
        }

        public double Decode(TextReader textReader)
        {
            if (textReader == null)
                return double.NaN;
            double? result =
                Convert(StreamUtil.ReadCharacters(textReader, numberOfCharacters), scale);
            // Convert returns null for empty or unparsable text, so NaN tells those apart from a
            // parsed zero.
            if (!result.HasValue)
                return double.NaN;
            return result.Value;
        }

        public static double? Convert(string characters, double scale)
        {
            if (string.IsNullOrEmpty(characters))
                return null;
            try
            {
                // A leading minus is parsed separately, so "-125" at scale 0.01 gives -1.25.
                if (characters[0] == '-')
                    return double.Parse(characters.Substring(1)) * -scale;
                return double.Parse(characters) * scale;
            }
            catch (Exception)
            {
                // Parse failures are logged only at debug level and reported to the caller as
                // null.
                Logger.DebugFormat("failed to parse '{0}' into a meaningful double value", characters);
                return null;
            }
        }
    }
}
