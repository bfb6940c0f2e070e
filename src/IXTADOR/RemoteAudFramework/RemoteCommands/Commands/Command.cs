using System.Collections.Generic;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace IXTADOR.RemoteAudFramework.RemoteCommands.Commands
{
    /// <summary>
    /// A command data object, with sub commands.
    /// </summary>
    [XmlRoot("Command", IsNullable = false)]
    public class Command
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Command" /> class.
        /// </summary>
        public Command()
        {
            // The list is created here so factories can add to it without a null check.
            SubCommandList = new List<SubCommand>();
        }

        /// <summary>
        /// Gets or sets the raw command.
        /// Keeps track of the original Xml
        /// </summary>
        /// <value>The raw command.</value>
        public XDocument RawCommand { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is query.
        /// Is this a Query
        /// </summary>
        /// <value><c>true</c> if this instance is query; otherwise, <c>false</c>.</value>
        public bool IsQuery { get; set; }

        /// <summary>
        /// Gets or sets the ID.
        /// </summary>
        /// <value>The ID.</value>
        [XmlAttribute("id")]
        public int ID { get; set; }

        [XmlElement("Channel1")]
        public ChannelCommand Channel1 { get; set; }

        [XmlElement("Channel2")]
        public ChannelCommand Channel2 { get; set; }

        /// <summary>
        /// Gets or sets the sub commands.
        /// Holds the sub commands in document order; execution walks the list in this order.
        /// </summary>
        /// <value>Sub Commands List.</value>
        public List<SubCommand> SubCommandList { get; set; }

    }
}
