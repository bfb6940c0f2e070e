using System;
using System.IO;
using System.Text;
using ValbeLia.IxtadorCore.Domain.Communication;
using ValbeLia.IxtadorCore.Framework;

namespace ValbeLia.Instruments.Legacy.Messages.Encoders
{
	/// <summary>
	/// This encoder encodes a nullable double value; a null value is written
	/// as a string of dashes.
	/// 
	/// The constructor sets the fieldSize, which is the size of allowable string.
	/// 
	/// This encoder applies a scaling factor to the value before encoding and
	/// inverts the scale to decode.
	/// </summary>
	/// <remarks>
	/// Encoding complete.
	/// Decoding complete.
	/// </remarks>
	public class NullableDoubleEncoder : IEncoder<double?>
	{
		private readonly int numberOfCharacters;
		private readonly double scale;
		private readonly DoubleEncoder doubleEncoder;
		private readonly string nullStandin;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="numberOfCharacters">
		/// Number of chars used in the stream when string is encoded.
		/// </param>
		/// <param name="scale">
		/// Scaling factor for original value before encoding.
		/// </param>
		public NullableDoubleEncoder(int numberOfCharacters, double scale)
		{
			this.numberOfCharacters = numberOfCharacters;
			this.scale = scale;
			this.doubleEncoder = new DoubleEncoder(numberOfCharacters, scale);
			// Built once here so encode and decode compare against the same all-dash text of the
			// field width.
			this.nullStandin = CreateNullStandin(numberOfCharacters);
		}

		public int NumberOfCharacters
		{
			get { return numberOfCharacters; }
		}

		public void Encode(TextWriter textWriter, double? value)
		{
			if (value != null)
			{
				doubleEncoder.Encode(textWriter, value.Value);
			}
			else
			{
				textWriter.Write(nullStandin);
			}
		}

		public double? Decode(TextReader textReader)
		{
			double? convertedNull = null;
			// A null reader yields null instead of throwing, unlike ReadCharacters.
			if (textReader == null)
			{
				return convertedNull;
			}
			// Reads exactly the field width; a short stream throws rather than returning a partial
			// value.
			var value = textReader.ReadCharacters(numberOfCharacters);
			// Only a field made entirely of dashes decodes as null, for example "----" for a width
			// of four; any other text goes through the scaled double conversion.
			return !value.Equals(nullStandin) ? DoubleEncoder.Convert(value, scale) : convertedNull;
		}

		/// <summary>
		/// Returns a string of numberOfCharacters dashes; zero or a negative width gives an empty
		/// string.
		/// </summary>
		public static string CreateNullStandin(int numberOfCharacters)
		{
			var builder = new StringBuilder();
			for (var index = 0; index < numberOfCharacters; index++)
			{
				builder.Append('-');
			}
			return builder.ToString();
		}
	}
}
