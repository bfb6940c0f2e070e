/*
 * Builds a WaveFile sub-command from the cd, wordList and word attributes of a WaveFile element;
 * CommandFactory calls it once for each WaveFile element.
 */
namespace IXTADOR.RemoteAudFramework.RemoteCommands.Commands.CommandUtil
{
    using System.Linq;
    using System.Xml.Linq;

    /// <summary>
    /// This sub command factory creates the wave file sub command.
    /// </summary>
    public class WaveFileSubCommandFactory : AbstractCommandFactory
    {
        /// <summary>
        /// Creates the sub command.
        /// </summary>
        /// <param name="element">The Xelement element.</param>
        /// <returns></returns>
        public override SubCommand CreateSubCommand(XElement element)
        {
            WaveFile wave = new WaveFile();
            if (element.HasAttributes)
            {
                var items = element.Attributes().ToList<XAttribute>();
                foreach (XAttribute item in items)
                {
                    // Names must match exactly. Other attributes are ignored and a missing one
                    // leaves its property null, so <WaveFile cd="A" word="B"/> leaves wordList
                    // null.
                    if (item.Name.ToString().Equals("cd"))
                    {
                        wave.cd = item.Value;
                    }
                    else if (item.Name.ToString().Equals("wordList"))
                    {
                        wave.wordList = item.Value;
                    }
                    else if (item.Name.ToString().Equals("word"))
                    {
                        wave.word = item.Value;
                    }
                }
            }

            return wave;
        }
    }
}
