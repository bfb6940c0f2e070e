/*
 * Prism pub-sub event whose payload is one string value.
 */
using Microsoft.Practices.Prism.PubSubEvents;

namespace IXTADOR.RemoteAudFramework.Events
{
    public class RoutingChangedEvent : PubSubEvent<string>
    {
    }
}
