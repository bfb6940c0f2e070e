namespace Ixtador.Spirit.ClinicInformation.Interface
{
    public interface ISessionList
    {
        /// <summary>
        /// The session XML the instrument sent with its last session transfer.
        /// </summary>
        string ArchivedSession { get; }
    }
}
