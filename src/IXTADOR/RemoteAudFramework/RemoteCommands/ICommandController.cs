namespace IXTADOR.RemoteAudFramework.RemoteCommands
{
    using System.Xml.Linq;
    using global::IXTADOR.RemoteAudFramework.RemoteCommands.Commands;

    /// <summary>
    /// This interface loads a xml command request into a command
    /// </summary>
    public interface ICommandController
    {
        /// <summary>
        /// Loads the command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <returns></returns>
        Command LoadCommand(XDocument command);
    }
}
