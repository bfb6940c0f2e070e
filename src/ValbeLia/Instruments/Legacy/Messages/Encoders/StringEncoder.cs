using System.IO;
using ValbeLia.IxtadorCore.Domain.Communication;
using ValbeLia.IxtadorCore.Util;

namespace ValbeLia.Instruments.Legacy.Messages.Encoders
{
	/// <summary>
	/// This encoder encodes a string into a string of ASCII characters of the given
	/// size.  If the source string is smaller than the destination size, it is
	/// padded with spaces.  If it is larger, it is not.
	/// </summary>
	/// <remarks>
	/// Encoding Complete.
	/// Decoding Complete.
	/// </remarks>
	public class StringEncoder : IEncoder<string>
	{
		private readonly int numberOfCharacters;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="numberOfCharacters">Size of encoded string.</param>
		public StringEncoder(int numberOfCharacters)
		{
			this.numberOfCharacters = numberOfCharacters;
		}

		public int NumberOfCharacters
		{
			get { return numberOfCharacters; }
		}

		public void Encode(TextWriter textWriter, string value)
		{
			// Shorter values are padded on the left with spaces up to the width, so decoding returns
			// them with the leading spaces still on.
			textWriter.Write(value.TrimPad(numberOfCharacters));
		}

		public string Decode(TextReader textReader)
		{
			// A null reader gives null; otherwise exactly the field width is read and nothing is
			// trimmed.
			return textReader == null ? null : textReader.ReadCharacters(numberOfCharacters);
		}
	}
}
