namespace IXTADOR.RemoteAudFramework.RemoteCommands
{
    using System.IO;
    using System.Xml;
    using System.Xml.Linq;
    using System.Xml.Schema;
    using Microsoft.Practices.Prism.PubSubEvents;

    /// <summary>
    /// This class validates a command against the XSD.
    /// </summary>
    public class CommandValidator
    {
        /// <summary>
        /// The XSD Schema for a xml command
        /// </summary>
        private XmlSchemaSet commandSchema;

        /// <summary>
        /// Event aggregator to broadcast to any listeners.
        /// </summary>
        private IEventAggregator eventAggregator;

        /// <summary>
        /// path to XSD schema.
        /// </summary>
        private string xsdPath = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="CommandValidator" /> class.
        /// </summary>
        /// <param name="axsdPath">The axsd path.</param>
        /// <param name="isStringData">if set to <c>true</c> [is string data].</param>
        public CommandValidator(string axsdPath, bool isStringData = false)
        {
            this.xsdPath = axsdPath;
            this.commandSchema = new XmlSchemaSet();
            if (isStringData)
            {
                // In string mode the first argument is the schema text itself, not a path, and
                // xsdPath then holds that text.
                this.commandSchema.Add(string.Empty, XmlReader.Create(new StringReader(axsdPath)));
            }
            else
            {
                // The schema is loaded once here; a missing or invalid file throws from the
                // constructor.
                this.commandSchema.Add(string.Empty, XmlReader.Create(this.xsdPath));
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CommandValidator" /> class.
        /// </summary>
        /// <param name="axsdPath">The axsd path.</param>
        /// <param name="aeventAggregator">The aeventAggregator.</param>
        /// <param name="isStringData">if set to <c>true</c> [is string data].</param>
        public CommandValidator(string axsdPath, IEventAggregator aeventAggregator, bool isStringData = false)
        {
            this.eventAggregator = aeventAggregator;
            this.xsdPath = axsdPath;
            this.commandSchema = new XmlSchemaSet();
            if (isStringData)
            {
                this.commandSchema.Add(string.Empty, XmlReader.Create(new StringReader(axsdPath)));
            }
            else
            {
                this.commandSchema.Add(string.Empty, XmlReader.Create(this.xsdPath));
            }
        }

        /// <summary>
        /// Broadcast the specified MSG.
        /// </summary>
        /// <param name="msg">The MSG.</param>
        private void Broadcast(string msg)
        {
            // Without an aggregator, as with the first constructor, validation results are never
            // broadcast.
            if (this.eventAggregator != null)
            {
                this.eventAggregator.GetEvent<global::IXTADOR.RemoteAudFramework.Events.CommandExecutingEvent>().Publish(msg);
            }
        }

        /// <summary>
        /// Validates the command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <returns>True if valid.</returns>
        public bool ValidateCommand(XDocument command)
        {
            bool isValid = true;
            string error = string.Empty;
            // The last argument adds schema info to the document, and every error overwrites the
            // previous one, so only the final message is reported.
            command.Validate(this.commandSchema, (object o, ValidationEventArgs e) =>
            {
                isValid = false;
                error = e.Message;
            },
            true);

           if (isValid)
            {
                this.Broadcast("XML Command Document is Valid");
            }
            else
            {
                this.Broadcast("Invalid: " + error);
            }

            return isValid;
        }
    }
}
