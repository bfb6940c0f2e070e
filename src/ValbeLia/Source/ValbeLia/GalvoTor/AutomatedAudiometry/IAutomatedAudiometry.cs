using System;
using System.Xml.Linq;

namespace ValbeLia.Source.ValbeLia.GalvoTor.AutomatedAudiometry
{
    /// <summary>
    /// Remote audiometry on the AudioStar: while the instrument is connected and licensed for it,
    /// remote commands are handed on to the remote-audiometry facade.
    /// </summary>
    public interface IAutomatedAudiometry : IDisposable
    {
        /// <summary>
        /// Queues a remote command: 0 when it is queued, 3 when it is invalid, and 1 when no
        /// licensed instrument is in remote mode.
        /// </summary>
        int QueueCommand(XDocument command);
    }
}
