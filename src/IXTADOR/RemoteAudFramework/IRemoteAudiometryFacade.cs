namespace IXTADOR.RemoteAudFramework
{
    using System.Xml.Linq;
    using global::IXTADOR.RemoteAudFramework.RemoteCommands;
    using global::IXTADOR.RemoteAudFramework.RemoteCommands.Commands;
    using global::IXTADOR.RemoteAudFramework.RemoteCommands.Commands.CommandUtil;

    /// <summary>
    /// Remote Audiometry Facade
    /// </summary>
    public interface IRemoteAudiometryFacade
    {        
        /// <summary>
        /// Queues the command.
        /// </summary>
        /// <param name="command">The command.</param>
        void QueueCommand(string command); 

        /// <summary>
        /// Queues the command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <returns>Returns the command id</returns>
        int QueueCommand(XDocument command);

        /// <summary>
        /// Stops Tests.
        /// </summary>
        void Stop();
    }
}
