/*
 * Gives clinic-information code the instrument's serial number.
 */
namespace Ixtador.Spirit.ClinicInformation.Interface
{
    public interface IInstrument
    {
        string SerialNumber { get; }
    }
}
