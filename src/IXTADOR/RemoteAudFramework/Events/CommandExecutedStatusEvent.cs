/*
 * Prism pub-sub event whose payload is a pair of integers.
 */
using Microsoft.Practices.Prism.PubSubEvents;

namespace IXTADOR.RemoteAudFramework.Events
{
    public class CommandExecutedStatusEvent : PubSubEvent<System.Tuple<int, int>>
    {
    }
}
