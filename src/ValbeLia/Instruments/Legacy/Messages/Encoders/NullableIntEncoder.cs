using System;
using System.IO;
using ValbeLia.IxtadorCore.Domain.Communication;
using ValbeLia.IxtadorCore.Util;

namespace ValbeLia.Instruments.Legacy.Messages.Encoders
{
	/// <summary>
	/// This encoder encodes an Int32 in the legacy protocol.
	/// 
	/// The constructor sets the fieldSize, which is the size of allowable
	/// integer.
	/// </summary>
	/// <remarks>
	/// Encoding Complete.
	/// Decoding Complete.
	/// </remarks>
	public class NullableIntEncoder : IEncoder<int?>
	{
		private readonly int numberOfCharacters;
		private readonly string nullStandIn;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="numberOfCharacters">Maximum number of chars allowed when encoded.</param>
		public NullableIntEncoder(int numberOfCharacters)
		{
			this.numberOfCharacters = numberOfCharacters;
			// Reuses the dash filler from the double encoder, so null looks the same in both
			// numeric field kinds.
			this.nullStandIn = NullableDoubleEncoder.CreateNullStandin(numberOfCharacters);
		}

		public int NumberOfCharacters
		{
			get { return numberOfCharacters; }
		}

		public void Encode(TextWriter textWriter, int? value)
		{
			// The value is zero-padded to the width and then fitted with TrimPad, so 42 in a width
			// of four is written as "0042".
			textWriter.Write(value == null ? nullStandIn : (value.Value).ToString("D" + (value.Value < 0 ? Math.Max(numberOfCharacters - 1, 0) : numberOfCharacters)).TrimPad(numberOfCharacters));
		}

		public int? Decode(TextReader textReader)
		{
			int? convertedNull = null;
			if (textReader == null)
			{
				return convertedNull;
			}
			var value = textReader.ReadCharacters(numberOfCharacters);
			// All-dash text decodes as null; anything else must parse as an integer or the
			// conversion fails.
			return !value.Equals(nullStandIn) ? IntEncoder.Convert(value) : convertedNull;
		}
	}
}
