namespace IXTADOR.RemoteAudFramework.RemoteCommands.Commands
{
    using System.Xml.Serialization;
    using ZALNERO.Common.GeneralHardware.Audiometer;

    /// <summary>
    /// Frequency Signal sub command
    /// </summary>
    public class FrequencySignal
    {
        /// <summary>
        /// Gets or sets the signal.
        /// </summary>
        /// <value>The signal.</value>
        public SignalType Signal { get; set; }

        /// <summary>
        /// Gets or sets the frequency.
        /// </summary>
        /// <value>The frequency.</value>
        [XmlAttribute("frequency")]
        public int frequency { get; set; }
    }
}
