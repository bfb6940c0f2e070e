/*
 * Builds a Command from an XML document by walking every element in document order and choosing a
 * branch by element name. The Command element supplies the id. Channel1, Channel2, WaveFile and
 * Patient elements go to their sub-command factories, while Delay and Query are built inline.
 * Sub-commands are appended to SubCommandList in the order their elements appear, and the source
 * document is kept in RawCommand.
 */
namespace IXTADOR.RemoteAudFramework.RemoteCommands.Commands.CommandUtil
{
    using System.Xml.Linq;

    /// <summary>
    /// Command factory that is called by the command parser, creates a command with sub commands.
    /// </summary>
    public class CommandFactory
    {
        /// <summary>
        /// Creates the command.
        /// </summary>
        /// <param name="document">The command document.</param>
        /// <returns>Returns command</returns>
        public Command CreateCommand(XDocument document)
        {
            Command command = new Command();
            command.RawCommand = document;

            // Descendants visits elements at every depth, including the root. Children such as
            // Transducer or FirstName match no branch here; the factory that received their parent
            // reads them.
            foreach (XElement element in document.Descendants())
            {
                if (element.Name.ToString().Equals("Command"))
                {
                    if (element.HasAttributes)
                    {
                        // The id comes from the first attribute whatever its name, so <Command
                        // id="7"> gives ID 7; non-numeric text throws FormatException.
                        command.ID = System.Convert.ToInt32(element.FirstAttribute.Value);
                    }
                }
                else if (element.Name.ToString().Equals("Channel1") || element.Name.ToString().Equals("Channel2"))
                {
                    ChannelSubCommandFactory channel = new ChannelSubCommandFactory();
                    command.SubCommandList.Add(channel.CreateSubCommand(element));
                }
                else if (element.Name.ToString().Equals("WaveFile"))
                {
                    WaveFileSubCommandFactory wave = new WaveFileSubCommandFactory();
                    command.SubCommandList.Add(wave.CreateSubCommand(element));
                }
                else if (element.Name.ToString().Equals("Patient"))
                {
                    PatientCommandFactory patient = new PatientCommandFactory();
                    command.SubCommandList.Add(patient.CreateSubCommand(element));
                }
                else if (element.Name.ToString().Equals("Delay"))
                {
                    Delay del = new Delay();
                    if (element.HasAttributes)
                    {
                        // As with the id, the delay comes from the first attribute; with no
                        // attributes, DelayTime stays 0.
                        del.DelayTime = System.Convert.ToInt32(element.FirstAttribute.Value);
                    }

                    command.SubCommandList.Add(del);
                }
                else if (element.Name.ToString().Equals("Query"))
                {
                    QueryCommand query = new QueryCommand();
                    // IsQuery is set even when the element has no attribute, and Query then keeps
                    // its default, Channel1. Enum.Parse is case-sensitive and throws
                    // ArgumentException for a name outside QueryType.
                    command.IsQuery = true;
                    if (element.HasAttributes)
                    {
                        query.Query = (QueryType)System.Enum.Parse(typeof(QueryType), element.FirstAttribute.Value);
                    }

                    command.SubCommandList.Add(query);
                }
            }

            return command;
        }
    }
}
