/*
 * Prism pub-sub event whose payload is a single string.
 */
using Microsoft.Practices.Prism.PubSubEvents;

namespace IXTADOR.RemoteAudFramework.Events
{
    public class CommandExecutingEvent : PubSubEvent<string>
    {
    }
}
