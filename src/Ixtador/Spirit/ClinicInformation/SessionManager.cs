namespace Ixtador.Spirit.ClinicInformation
{
    /// <summary>
    /// Keeps the session a test writes its results to.
    /// </summary>
    public class SessionManager
    {
    }
}
