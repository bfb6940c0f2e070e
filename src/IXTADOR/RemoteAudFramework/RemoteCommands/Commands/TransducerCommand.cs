namespace IXTADOR.RemoteAudFramework.RemoteCommands.Commands
{
    using System.Xml.Serialization;
    using global::IXTADOR.Spirit.Audiometer.Enums;

    /// <summary>
    /// Transducer sub command
    /// </summary>
    public class TransducerCommand
    {
        /// <summary>
        /// Gets or sets the trans.
        /// </summary>
        /// <value>The trans.</value>
        public Transducer Trans { get; set; }

        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        /// <value>The type.</value>
        [XmlAttribute("type")]
        public string type { get; set; }

        /// <summary>
        /// Gets or sets the routing.
        /// </summary>
        /// <value>The routing.</value>
        [XmlAttribute("routing")]
        public string routing { get; set; }
    }
}
