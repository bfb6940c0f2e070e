/*
 * Extension used by fixed-width decoders to read exactly the requested number of characters from a
 * TextReader; any shortfall is logged and thrown as a FrameworkException.
 */
using System;
using System.IO;
using ValbeLia.IxtadorCore.Framework;
using log4net;

namespace ValbeLia.Instruments.Legacy.Messages.Encoders
{
	public static class StreamUtil
	{
		private static readonly Type ClassType = typeof(StreamUtil);
		private static readonly ILog Logger = LogManager.GetLogger(ClassType);

		public static string ReadCharacters(this TextReader textReader, int numberOfCharacters)
		{
			if (textReader == null) throw new Exception();
			var buffer = new char[numberOfCharacters];
			// A single Read call is made, so fewer characters than requested counts as failure
			// even if the reader has more.
			var numberOfCharactersRead = textReader.Read(buffer, 0, buffer.Length);
			if (numberOfCharactersRead != buffer.Length)
			{
				string message = String.Format("Text reader failed to read the expected {0} characters, it only read {1} characters.", numberOfCharacters, numberOfCharactersRead);
				Logger.DebugFormat(message);
				throw new FrameworkException(message);
			}
			return new string(buffer);
		}
	}
}
