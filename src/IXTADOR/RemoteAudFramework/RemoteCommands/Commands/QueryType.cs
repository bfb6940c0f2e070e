namespace IXTADOR.RemoteAudFramework.RemoteCommands.Commands
{
    /// <summary>
    /// Types of Query commands
    /// </summary>
    public enum QueryType
    {
        /// <summary>
        /// Get current Channel 1 Information
        /// </summary>
        Channel1,
        
        /// <summary>
        /// Gets current Channel 2 Information
        /// </summary>
        Channel2,

        /// <summary>
        /// gets currrent patient information
        /// </summary>
        Patient,

        /// <summary>
        /// gets speech filter status
        /// </summary>
        SpeechFilter,
    }
}
