/*
 * Turns a Command back into XML text in the same shape as incoming requests: a Command root that
 * carries the id, with one child for each sub-command. Only channel and patient sub-commands
 * produce elements, and the others are skipped. Channel attributes use the names that
 * ChannelSubCommandFactory reads, so CommandFactory can parse the output again.
 */
namespace IXTADOR.RemoteAudFramework.RemoteCommands.Commands.CommandUtil
{
    using System.Xml.Linq;

    /// <summary>
    /// This class converts a command to an xml complaint command.
    /// </summary>
    internal class CommandToXmlConverter
    {
        /// <summary>
        /// Converts the command to XML.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <returns>The xml command as a string.</returns>
        public string ConvertCommandToXml(Command command)
        {
            XDocument doc = new XDocument();
            XElement root = new XElement("Command");
            XAttribute id = new XAttribute("id", command.ID);
            root.Add(id);
            foreach (SubCommand sub in command.SubCommandList)
            {
                // CreateSubCommandResponse returns null for any sub-command that is neither a
                // channel nor a patient command, and XContainer.Add ignores null, so Delay, Query
                // and WaveFile leave no element.
                root.Add(this.CreateSubCommandResponse(sub));
            }

            doc.Add(root);
            return doc.ToString();
        }

        /// <summary>
        /// Creates the sub command response.
        /// </summary>
        /// <param name="sub">The sub.</param>
        /// <returns></returns>
        private XElement CreateSubCommandResponse(SubCommand sub)
        {
            if (sub is ChannelCommand)
            {
                return this.CreateChannelCommandResponse(sub as ChannelCommand);
            }
            else if (sub is PatientCommand)
            {
                return this.CreatePatientCommandResponse(sub as PatientCommand);
            }

            return null;
        }

        /// <summary>
        /// Creates the patient command response.
        /// </summary>
        /// <param name="patientCommand">The patient command.</param>
        /// <returns></returns>
        private XElement CreatePatientCommandResponse(PatientCommand patientCommand)
        {
            XElement ele = new XElement("Patient");
            // Setting XElement.Value to null throws ArgumentNullException, so every patient field
            // must hold a string, which may be empty, before conversion.
            ele.Add(new XElement("FirstName") { Value = patientCommand.FirstName });
            ele.Add(new XElement("LastName") { Value = patientCommand.LastName });
            ele.Add(new XElement("Id") { Value = patientCommand.Id });
            ele.Add(new XElement("Gender") { Value = patientCommand.Gender });
            ele.Add(new XElement("DateOfBirth") { Value = patientCommand.DateOfBirth });
            ele.Add(new XElement("Guid") { Value = patientCommand.Guid });
            return ele;
        }

        /// <summary>
        /// Creates the channel command response.
        /// </summary>
        /// <param name="channelCmd">The channel command.</param>
        /// <returns></returns>
        private XElement CreateChannelCommandResponse(ChannelCommand channelCmd)
        {
            // Channel.ToString() gives Channel1 or Channel2, the element names that CommandFactory
            // checks for.
            XElement ele = new XElement(channelCmd.Channel.ToString());
            ele.Add(new XAttribute("level", channelCmd.level));
            // A null present or interrupt value is written as false. XAttribute writes booleans in
            // lower case, as in present="false", which Convert.ToBoolean reads back.
            ele.Add(new XAttribute("present", channelCmd.present ?? false));
            ele.Add(new XAttribute("interrupt", channelCmd.interrrupt ?? false));
            ele.Add(new XAttribute("MaxLevelOut", channelCmd.MaxLevelOut));

            // Transducer is read without a null check, and XAttribute rejects null values, so the
            // channel command needs a transducer with both type and routing set.
            XElement trans =  new XElement("Transducer");
            trans.Add(new XAttribute("type", channelCmd.Transducer.type));
            trans.Add(new XAttribute("routing", channelCmd.Transducer.routing));
            ele.Add(trans);

            // FrequencySignal and Signal are optional and are written only when present, in line
            // with the parser, which leaves them null when their element is missing or has no
            // attributes.
            if (channelCmd.FrequencySignal != null)
            {
                XElement freq = new XElement("FrequencySignal");
                freq.Add(new XAttribute("type", DeviceToCommandConverters.SignalTypeToXmlCommandSignal(channelCmd.FrequencySignal.Signal)));
                freq.Add(new XAttribute("frequency", channelCmd.FrequencySignal.frequency));
                ele.Add(freq);
            }

            if (channelCmd.Signal != null)
            {
                XElement signal = new XElement("Signal");
                signal.Add(new XAttribute("type", DeviceToCommandConverters.SignalTypeToXmlCommandSignal(channelCmd.Signal.SignalType)));
                ele.Add(signal);
            }

            return ele;
        }
    }
}
