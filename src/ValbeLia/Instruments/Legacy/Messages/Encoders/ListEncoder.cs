using System;
using System.Collections.Generic;
using System.IO;
using ValbeLia.IxtadorCore.Domain.Communication;

namespace ValbeLia.Instruments.Legacy.Messages.Encoders
{
	/// <summary>
	/// This is an encoder for list of types like VoltageLevel.
	/// </summary>
	public class ListEncoder<TListItem> : IEncoder<List<TListItem>>
		where TListItem : IEncodable
	{
		private readonly Func<int> expectedCount;
		private readonly Func<TextReader,TListItem> listItemCreator;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="listItemCreator">
		/// Function that creates a new list item given a TextReader.
		/// </param>
		public ListEncoder(Func<int> expectedCount, Func<TextReader, TListItem> listItemCreator)
		{
			this.expectedCount = expectedCount;
			this.listItemCreator = listItemCreator;
		}

		/// <summary>
		/// Lists vary in length, so callers that size fields from this property must not use it for
		/// a list field.
		/// </summary>
		public int NumberOfCharacters
		{
			get { throw new NotSupportedException("A list encoder has no fixed number of characters."); }
		}

		public void Encode(TextWriter textWriter, List<TListItem> list)
		{
			// Items are written back to back with no count or separator; the reader must know the
			// count from elsewhere.
			list.ForEach(e => e.Encode(textWriter));
		}

		public List<TListItem> Decode(TextReader textReader)
		{
			var list = new List<TListItem>();
			// The count is asked for at decode time, not at construction, so it can depend on
			// fields already decoded earlier in the same message.
			var count = expectedCount();
			for (int i = 0; i < count; i++)
			{
				list.Add(listItemCreator(textReader));
			}
			return list;
		}
	}
}
