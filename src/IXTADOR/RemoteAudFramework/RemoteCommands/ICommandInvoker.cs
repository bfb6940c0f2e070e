namespace IXTADOR.RemoteAudFramework.RemoteCommands
{
    using System.Xml.Linq;
    using global::IXTADOR.RemoteAudFramework.IXTADOR.RemoteConnection;

    /// <summary>
    /// An interface that loads, validates and executes a command
    /// </summary>
    public interface ICommandInvoker
    {
        /// <summary>
        /// Validates the command.
        /// </summary>
        /// <param name="command">The command.</param>
        bool PreValidateCommand(XDocument command);

        /// <summary>
        /// Sets the command.
        /// </summary>
        /// <param name="command">The command.</param>
        bool SetCommand(XDocument command);

        /// <summary>
        /// Gets or sets the device manager.
        /// </summary>
        /// <value>The device manager.</value>
        IDeviceManager DeviceManager { get; set; }

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <returns>True if valid</returns> 
        bool ExecuteCommand();

        /// <summary>
        /// Gets the command id.
        /// </summary>
        /// <value>The command id.</value>
        int CurrentCommandId { get; }

        /// <summary>
        /// Tries to execute the command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <returns></returns>
        int TryExecuteCommand(XDocument command);

        /// <summary>
        /// Gets or sets a value indicating whether this instance is speech.
        /// </summary>
        /// <value><c>true</c> if this instance is speech; otherwise, <c>false</c>.</value>
        bool IsSpeech { get; set; }

        /// <summary>
        /// Configures the defaults.
        /// </summary>
        void ConfigureDefaults(bool isSpeech);
    }
}
