#region Using Directives

using System.Xml.Linq;
using IXTADOR.RemoteAudFramework.RemoteCommands.Commands;
using IXTADOR.RemoteAudFramework.enums;
using log4net;

#endregion

namespace IXTADOR.RemoteAudFramework.RemoteCommands.Commands.CommandUtil
{
    /// <summary>
    /// Use Factory Pattern to Create the different subcommands
    /// </summary>
    public abstract class AbstractCommandFactory
    {

        /// <summary>
        /// Builds one sub command from one XML element.
        /// </summary>
        public abstract SubCommand CreateSubCommand(XElement element);

    }
}
