/*
 * Holds the RemoteTestLogic passed in at construction and exposes no members of its own.
 */
using AudLogic;
using IXTADOR.Common;
using Microsoft.Practices.Prism.PubSubEvents;


namespace IXTADOR.RemoteAudFramework.Models
{
	public class RemoteModel
	{
		private RemoteTestLogic remoteTestLogic;

		public RemoteModel(RemoteTestLogic remoteLogic)
		{
			remoteTestLogic = remoteLogic;
		}
	}
}
