/*
 * Tests for the legacy fixed-width text protocol: value encoders, fields built by a FieldFactory,
 * the one-byte checksum, and a MessageFactory that picks a message type from a record's first
 * character. Encoders are checked by round trip: RoundTrip writes a value to a StringWriter,
 * compares the text and its width, then decodes that text again. Fields are laid side by side with
 * no separators and read back in the order they were created, so a later field can take its length
 * from an earlier one. Damaged or unknown records come back as an UnknownMessage that holds the
 * whole text.
 */
namespace GalvoTor.Tests.Legacy
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using ValbeLia.Instruments.Legacy.Communication;
	using ValbeLia.Instruments.Legacy.Messages;
	using ValbeLia.Instruments.Legacy.Messages.Encoders;
	using ValbeLia.IxtadorCore.Domain.Communication;
	using ValbeLia.IxtadorCore.Domain.Model;
	using ValbeLia.IxtadorCore.Framework;
	using ValbeLia.IxtadorCore.Framework.Constraints;
	using Xunit;

	public class LegacyEncoderTests
	{
		/// <summary>
		/// Encodes the value, checks the text and its width, then decodes the text back.
		/// </summary>
		private static T RoundTrip<T>(IEncoder<T> encoder, T value, string expectedText)
		{
			var writer = new StringWriter();
			encoder.Encode(writer, value);
			Assert.Equal(expectedText, writer.ToString());
			// The encoded text must fill exactly NumberOfCharacters, because the next field starts
			// right after it; a shorter or longer encoding would shift every later field.
			Assert.Equal(encoder.NumberOfCharacters, writer.ToString().Length);
			return encoder.Decode(new StringReader(writer.ToString()));
		}

		[Fact]
		public void NumbersAreRightAlignedInTheirWidthAndDecodeBack()
		{
			Assert.Equal(42, RoundTrip(new IntEncoder(4), 42, "  42"));
			// The sign goes in the leftmost column and the digits stay right-aligned, giving "-
			// 42".
			Assert.Equal(-42, RoundTrip(new IntEncoder(4), -42, "- 42"));
			// The second argument is a step: 12.5 / 0.5 = 25 is written as "  25", and decoding 25
			// gives 12.5 again.
			Assert.Equal(12.5, RoundTrip(new DoubleEncoder(4, 0.5), 12.5, "  25"));
			Assert.Equal(-12.5, RoundTrip(new DoubleEncoder(4, 0.5), -12.5, "- 25"));
			// The nullable int encoder pads with zeros ("0042") where IntEncoder pads with spaces.
			Assert.Equal(42, RoundTrip(new NullableIntEncoder(4), 42, "0042"));
			Assert.Equal(12.5, RoundTrip(new NullableDoubleEncoder(4, 0.5), 12.5, "  25"));
		}

		[Fact]
		public void NullNumbersAreWrittenAsDashes()
		{
			// A null fills the whole width with dashes, and dashes decode to null.
			Assert.Null(RoundTrip(new NullableIntEncoder(3), null, "---"));
			Assert.Null(RoundTrip(new NullableDoubleEncoder(3, 1), null, "---"));
		}

		[Fact]
		public void HexadecimalKeepsTheLowDigitsAndCanElideLeadingZeros()
		{
			Assert.Equal(255, RoundTrip(new HexadecimalEncoder(4), 255, "00FF"));
			// Only the low four hex digits of -1 are written ("FFFF"), and the test expects them
			// to decode to -1 again.
			Assert.Equal(-1, RoundTrip(new HexadecimalEncoder(4), -1, "FFFF"));
			// With the second argument true, leading zeros become spaces; 0 still keeps one digit,
			// giving "   0".
			Assert.Equal(255, RoundTrip(new HexadecimalEncoder(4, true), 255, "  FF"));
			Assert.Equal(0, RoundTrip(new HexadecimalEncoder(4, true), 0, "   0"));
			Assert.Throws<FrameworkException>(() => new HexadecimalEncoder(0));
		}

		[Fact]
		public void TextAndCharactersKeepTheirWidth()
		{
			Assert.Equal("ABCDE", RoundTrip(new StringEncoder(5), "ABCDE", "ABCDE"));
			// A shorter string is right-aligned with spaces, and decoding drops the padding again.
			Assert.Equal("   AB", RoundTrip(new StringEncoder(5), "AB", "   AB"));
			Assert.Equal('X', RoundTrip(new CharEncoder(), 'X', "X"));
			// Assert.Same checks that decoding returns the shared OnOff instances, not copies.
			Assert.Same(OnOff.On, RoundTrip(OnOffEncoder.Instance, OnOff.On, "1"));
			Assert.Same(OnOff.Off, RoundTrip(OnOffEncoder.Instance, OnOff.Off, "0"));
		}
	}

	public class LegacyFieldTests
	{
		/// <summary>
		/// A count of at most 3, then that many two-digit items: the list length follows the earlier field.
		/// </summary>
		private class CountedMessage : FieldFactory
		{
			public Field<int> Count;
			public Field<List<Field<int>>> Items;

			public CountedMessage()
				: base(new EncoderFactory())
			{
				Create(ref Count, 1, minimumValue: 0, maximumValue: 3, initialValue: 0);
				// The length delegate is called at decode time, so Items reads as many
				// two-character items as Count has just decoded.
				Create(ref Items, () => Count.Value, reader =>
				{
					var item = new Field<int>(new IntEncoder(2));
					item.Decode(reader);
					return item;
				});
			}
		}

		[Fact]
		public void FieldsEncodeAndDecodeInCreationOrder()
		{
			var message = new CountedMessage();
			// The count field is one character wide, so "2" is the count and the items are " 7"
			// and "12".
			message.Decode(new StringReader("2 712"));

			Assert.Equal(2, message.Count.Value);
			Assert.Equal(new[] { 7, 12 }, message.Items.Value.ConvertAll(item => item.Value));
			var writer = new StringWriter();
			message.Encode(writer);
			Assert.Equal("2 712", writer.ToString());
		}

		[Fact]
		public void AValueThatBreaksTheConstraintIsRefusedAndTheOldValueStays()
		{
			var message = new CountedMessage();
			message.Count.Value = 3;

			// -1 is below the minimum of 0, so the setter throws and keeps 3.
			Assert.Throws<ConstraintViolationException>(() => message.Count.Value = -1);
			Assert.Equal(3, message.Count.Value);
			// Decoding "5" breaks the maximum of 3, so decoding is refused just as the setter is.
			Assert.Throws<ConstraintViolationException>(() => message.Decode(new StringReader("5")));
		}

		[Fact]
		public void ATextFieldIsLimitedToItsWidth()
		{
			var factory = new FieldFactory(new EncoderFactory());
			Field<string> field = null;
			// A text field of width 3 with the initial value "AB".
			factory.Create(ref field, 3, "AB");

			// "ABCD" is four characters, one more than the width.
			Assert.Throws<ConstraintViolationException>(() => field.Value = "ABCD");
			Assert.Equal("AB", field.Value);
		}
	}

	public class LegacyChecksumTests
	{
		[Fact]
		public void TheArithmeticSumWrapsAroundAtOneByte()
		{
			// 200 + 100 = 300, and 300 - 256 = 44.
			Assert.Equal(44, ChecksumAlgorithms.CalculateArithmeticSumChecksum(new byte[] { 200, 100 }));
			Assert.Equal(0, ChecksumAlgorithms.CalculateArithmeticSumChecksum(null));
		}
	}

	public class LegacyMessageFactoryTests
	{
		private class NumberMessage : FieldFactory, IMessage
		{
			public Field<char> Type;
			public Field<int> Number;

			public NumberMessage(TextReader reader)
				: base(new EncoderFactory())
			{
				// With no width given, the type field is a single character.
				Create(ref Type);
				Create(ref Number, 3);
				// The message decodes itself in its constructor; in "N 42", Type takes 'N' and
				// Number takes " 42".
				Decode(reader);
			}
		}

		/// <summary>
		/// The first character names the record type; only 'N' is known.
		/// </summary>
		private class Factory : MessageFactory<char, IMessage>
		{
			protected override char DecodeMessageType(StreamReader streamReader)
			{
				return (char)streamReader.Read();
			}

			protected override Dictionary<char, Func<StreamReader, IMessage>> MessageFactories
			{
				// A new map is built on each get; 'N' is the only key.
				get { return new Dictionary<char, Func<StreamReader, IMessage>> { { 'N', reader => new NumberMessage(reader) } }; }
			}

			protected override IMessage CreateUnknownMessage(string encodedMessage)
			{
				return new UnknownMessage(encodedMessage);
			}
		}

		[Fact]
		public void AKnownRecordTypeDecodesToItsMessage()
		{
			var message = Assert.IsType<NumberMessage>(new Factory().DecodeMessage("N 42"));

			Assert.Equal(42, message.Number.Value);
		}

		[Fact]
		public void AnUnknownOrDamagedRecordBecomesAnUnknownMessage()
		{
			Assert.Equal(new UnknownMessage("X 42"), new Factory().DecodeMessage("X 42"));
			// "N4" is too short for the three-character Number field, so the factory returns an
			// UnknownMessage that holds the full text.
			Assert.Equal(new UnknownMessage("N4"), new Factory().DecodeMessage("N4"));
		}
	}
}
