using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using ValbeLia.IxtadorCore.Domain.Communication;
using log4net;

namespace ValbeLia.Instruments.Legacy.Messages
{
	public abstract class MessageFactory<TMessageType, TMessage> : IMessageFactory<TMessage> where TMessage : IMessage
	{
		private static readonly Type ClassType = typeof(MessageFactory<TMessageType, TMessage>);
		private static readonly ILog Logger = LogManager.GetLogger(ClassType);

		protected abstract TMessageType DecodeMessageType(StreamReader streamReader);
		protected abstract Dictionary<TMessageType, Func<StreamReader, TMessage>> MessageFactories { get; }
		protected abstract TMessage CreateUnknownMessage(string encodedMessage);

		public TMessage DecodeMessage(string encodedMessage)
		{
			var memoryStream = new MemoryStream();
			using (var streamWriter = new StreamWriter(memoryStream, Encoding.ASCII))
			{
				streamWriter.Write(encodedMessage);
				streamWriter.Flush();
				memoryStream.Seek(0, SeekOrigin.Begin);
				try
				{
					var streamReader = new StreamReader(memoryStream, Encoding.ASCII);
					var factories = MessageFactories;
					// The message type is read from the front of the stream first, and the stream
					// is rewound afterward.
					var messageType = DecodeMessageType(streamReader);
					// We will get a default message type when the protocol for any message is
					// screwed up.  This results in an unknown message with the encodedMessage
					// returned to the message handler.  The MessageHandler can then log the
					// message, or take some other action.
					if (Equals(messageType, default(TMessageType)) || !factories.ContainsKey(messageType))
					{
						return CreateUnknownMessage(encodedMessage);
					}
					// Always reset the stream, the protocol messages do not expect the message
					// type to be in the stream, so we cannot count on it being the case when
					// the decode message is called on the specific protocol messages.
					memoryStream.Seek(0, SeekOrigin.Begin);
					// Seeking alone is not enough, because the reader has already buffered
					// characters from the stream.
					streamReader.DiscardBufferedData();
					return factories[messageType](streamReader);
				}
				catch (Exception ex)
				{
					Logger.Debug(ex.Message);
					return CreateUnknownMessage(encodedMessage);
				}
			}
		}
	}
}
