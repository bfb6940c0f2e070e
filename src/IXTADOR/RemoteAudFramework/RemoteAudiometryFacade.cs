/*
 * Front end that passes XML commands to a CommandQueue built from an XSD, the event aggregator and
 * a device manager. String commands go through XDocument.Parse, so malformed XML throws before
 * anything is queued, and that overload drops the queue's int result. Stop disposes the queue.
 */
using System.Xml.Linq;
using IXTADOR.RemoteAudFramework;
using IXTADOR.RemoteAudFramework.RemoteCommands;
using Microsoft.Practices.Prism.PubSubEvents;

namespace IXTADOR.RemoteAudFramework
{
	public class RemoteAudiometryFacade : IRemoteAudiometryFacade
	{
		private CommandQueue commandQueue;
		private IEventAggregator aggregator;
		public RemoteAudiometryFacade(string xsd, IEventAggregator aeventAggregator, global::IXTADOR.RemoteAudFramework.IXTADOR.RemoteConnection.IDeviceManager deviceMgr, bool isStringData = false)
		{
			aggregator = aeventAggregator;
			commandQueue = new CommandQueue(xsd, aeventAggregator,isStringData,deviceMgr);
		}

		public void Stop()
		{
			commandQueue.Dispose();
		}

		public void QueueCommand(string command)
		{
			QueueCommand(XDocument.Parse(command));
		}

		public int QueueCommand(XDocument command)
		{
			return commandQueue.QueueCommand(command);
		}
    }
}
