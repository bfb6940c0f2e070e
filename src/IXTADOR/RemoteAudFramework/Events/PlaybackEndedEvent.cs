/*
 * Prism pub-sub event whose payload is a single boolean value.
 */
using Microsoft.Practices.Prism.PubSubEvents;

namespace IXTADOR.RemoteAudFramework.Events
{
    public class PlaybackEndedEvent: PubSubEvent<bool>
    {
        
    }

  
}
