namespace IXTADOR.RemoteAudFramework.RemoteCommands.Commands
{
    /// <summary>
    /// Delay sub command.
    /// </summary>
    public class Delay : SubCommand
    {
        /// <summary>
        /// Gets or sets the delay time.
        /// </summary>
        /// <value>The delay time.</value>
        public int DelayTime { get; set; }
    }
}
