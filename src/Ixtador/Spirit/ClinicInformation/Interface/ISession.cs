namespace Ixtador.Spirit.ClinicInformation.Interface
{
    /// <summary>
    /// The instrument's current test session.
    /// </summary>
    public interface ISession
    {
    }
}
