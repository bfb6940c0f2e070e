namespace IXTADOR.RemoteAudFramework.RemoteCommands.Commands
{
    using ZALNERO.Common.GeneralHardware.Audiometer;

    /// <summary>
    /// Signal sub command
    /// </summary>
    public class Signal
    {
        /// <summary>
        /// Gets or sets the type of the signal.
        /// </summary>
        /// <value>The type of the signal.</value>
        public SignalType SignalType { get; set; }
    }
}
