/*
 * Contract for a channel that sends messages and reports received messages, I/O activity and
 * communication errors as events.
 */
using System;
using ValbeLia.IxtadorCore.Domain.Communication;

namespace ValbeLia.Instruments.Legacy.Communication
{
	public interface IMessageChannel
	{
		event Action<IMessage> MessageReceivedEvent;
		event Action IoActivityEvent;
		event Action CommunicationErrorEvent;

		IMessage LastMessageReceived { get; }

		void SendMessage(IMessage message);

		void Dispose();
	}
}
