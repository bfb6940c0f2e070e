/*
 * Prism pub-sub event whose payload is an int, string and int tuple.
 */
using Microsoft.Practices.Prism.PubSubEvents;

namespace IXTADOR.RemoteAudFramework.Events
{
    public class CommandQueryReturnExecuted  : PubSubEvent<System.Tuple<int, string, int>>
    {
    }
}
