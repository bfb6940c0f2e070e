/*
 * Base for dictionary encoders keyed by one character: the width is fixed at 1 and the key comes
 * from a single Read.
 */
using System.IO;
using ValbeLia.IxtadorCore.Domain.Communication;

namespace ValbeLia.Instruments.Legacy.Messages.Encoders
{
	public abstract class OneCharEncoder<TValue> : DictionaryEncoder<char, TValue>
	{
		public override int NumberOfCharacters
		{
			get { return 1; }
		}

		protected override char ReadKey(TextReader reader)
		{
			return (char)reader.Read();
		}
	}
}
