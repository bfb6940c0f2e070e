namespace IXTADOR.RemoteAudFramework.RemoteCommands.Commands
{
    using System.Xml.Serialization;

    /// <summary>
    /// Wave file sub command.
    /// </summary>
    public class WaveFile : SubCommand
    {
        /// <summary>
        /// Gets or sets the cd.
        /// </summary>
        /// <value>The cd.</value>
        [XmlAttribute("cd")]
        public string cd { get; set; }

        /// <summary>
        /// Gets or sets the word list name..
        /// </summary>
        /// <value>The list of words.</value>
        [XmlAttribute("wordList")]
        public string wordList { get; set; }

        /// <summary>
        /// Gets or sets the name of the wave file
        /// </summary>
        /// <value>The name of the word.</value>
        [XmlAttribute("word")]
        public string word { get; set; }
    }
}
