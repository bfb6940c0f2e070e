using System.Collections.Generic;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace IXTADOR.RemoteAudFramework.RemoteCommands.Commands
{
    [XmlRoot("Command", IsNullable = false)]
    public class Command
    {
        public Command()
        {
            SubCommandList = new List<SubCommand>();
        }

        /// <summary>
        /// Keeps track of the original Xml
        /// </summary>
        public XDocument RawCommand { get; set; }

        /// <summary>
        /// Is this a Query
        /// </summary>
        public bool IsQuery { get; set; }

        [XmlAttribute("id")]
        public int ID { get; set; }

        [XmlElement("Channel1")]
        public ChannelCommand Channel1 { get; set; }

        [XmlElement("Channel2")]
        public ChannelCommand Channel2 { get; set; }

        /// <summary>
        /// Holds the sub commands in document order; execution walks the list in this order.
        /// </summary>
        public List<SubCommand> SubCommandList { get; set; }

    }
}
