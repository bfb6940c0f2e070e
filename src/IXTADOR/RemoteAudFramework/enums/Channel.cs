namespace IXTADOR.RemoteAudFramework.enums
{
    /// <summary>
    /// Enum for channels
    /// </summary>
    public enum Channel
    {
        /// <summary>
        /// Channel 1
        /// </summary>
        Channel1,

        /// <summary>
        /// Channel 2
        /// </summary>
        Channel2,
    }
}
