using System;

namespace Ixtador.Spirit.ClinicInformation.Interface
{
    /// <summary>
    /// Notifications the instrument sends to the PC.
    /// </summary>
    public interface INotify
    {
        event Action SessionTransfer;

        event Action PatientListRequested;
    }
}
