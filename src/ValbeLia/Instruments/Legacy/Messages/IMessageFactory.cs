/*
 * Contract for building a typed message from its encoded string form.
 */
using ValbeLia.IxtadorCore.Domain.Communication;

namespace ValbeLia.Instruments.Legacy.Messages
{
   public interface IMessageFactory<out TMessage> where TMessage : IMessage
   {
      TMessage DecodeMessage(string encodedMessage);
   }
}
