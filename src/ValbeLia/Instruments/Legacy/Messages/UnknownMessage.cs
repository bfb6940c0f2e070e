/*
 * Keeps the raw text of a message that could not be decoded and writes it back unchanged; equality
 * compares that text.
 */
using System.IO;
using ValbeLia.IxtadorCore.Domain.Communication;

namespace ValbeLia.Instruments.Legacy.Messages
{
	public class UnknownMessage : IMessage
	{
		private string EncodedMessage { get; set; }

		public UnknownMessage(string encodedMessage)
		{
			EncodedMessage = encodedMessage;
		}

		public void Encode(TextWriter textWriter)
		{
			textWriter.Write(EncodedMessage);
		}

		public void Decode(StreamReader streamReader)
		{
			// Replaces the stored text with everything left in the reader.
			EncodedMessage = streamReader.ReadToEnd();
		}

		public override bool Equals(object obj)
		{
			if (this == obj)
			{
				return true;
			}
			var that = obj as UnknownMessage;
			return that != null &&
						 (EncodedMessage == that.EncodedMessage);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override string ToString()
		{
			return string.Format("Unknown Message, encoded value = '{0}'.", EncodedMessage);
		}
	}
}
