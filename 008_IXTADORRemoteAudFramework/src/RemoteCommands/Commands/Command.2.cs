namespace IXTADOR.RemoteAudFramework.RemoteCommands.Commands
{
    using System.Collections.Generic;
    using System.Xml.Linq;

    /// <summary>
    /// A command data object, with sub commands.
    /// </summary>
    public class Command
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Command" /> class.
        /// </summary>
        public Command()
        {
            // The list is created here so factories can add to it without a null check.
            this.SubCommandList = new List<SubCommand>();
        }

        /// <summary>
        /// Gets or sets the raw command.
        /// </summary>
        /// <value>The raw command.</value>
        public XDocument RawCommand { get; set; }

        /// <summary>
        /// Gets or sets the ID.
        /// </summary>
        /// <value>The ID.</value>
        public int ID { get; set; }

        /// <summary>
        /// Gets or sets the sub commands.
        /// </summary>
        /// <value>Sub Commands List.</value>
        public List<SubCommand> SubCommandList { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is query.
        /// </summary>
        /// <value><c>true</c> if this instance is query; otherwise, <c>false</c>.</value>
        public bool IsQuery { get; set; }
    }
}
