/*
 * Saves a patient list passed in as one XML string.
 */
namespace Ixtador.Spirit.ClinicInformation.Interface
{
    public interface IPatientList
    {
        void SavePatientList(string patientListXml);
    }
}
