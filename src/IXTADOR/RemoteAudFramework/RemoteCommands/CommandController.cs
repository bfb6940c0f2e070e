#region Using Directives

using System.Xml.Linq;
using IXTADOR.RemoteAudFramework.RemoteCommands.Commands;
using IXTADOR.RemoteAudFramework.RemoteCommands.Commands.CommandUtil;
using Microsoft.Practices.Prism.PubSubEvents;

#endregion

namespace IXTADOR.RemoteAudFramework.RemoteCommands
{
    /// <summary>
    /// Controls Command
    /// </summary>
    /// 
    /// Converts XDocument Commands to the correct type of Command
    /// Defautls to AUD ICommandFactory
    public class CommandController:ICommandController
    {
        private CommandFactory commandFactory;
        private IEventAggregator eventAggregator;

        /// <summary>
        /// Default AUD command type
        /// </summary>
        public CommandController()
        {
            commandFactory = new CommandFactory();
        }

        /// <summary>
        /// Default AUD command type, keeping the given event aggregator.
        /// </summary>
        public CommandController(IEventAggregator aeventAggregator)
        {
            commandFactory = new CommandFactory();
            eventAggregator = aeventAggregator;
        }

        /// <summary>
        /// Load the right type of command
        /// </summary>
        /// <param name="document"></param>
        /// <returns></returns>
        public Command LoadCommand(XDocument document)
        {
            return commandFactory.CreateCommand(document);
        }
    }
}
