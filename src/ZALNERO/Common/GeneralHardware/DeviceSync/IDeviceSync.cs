/*
 * Gives access to the instrument's stored data: the patient list, the combined protocol list, and
 * a parameterless event for data transfers.
 */
namespace ZALNERO.Common.GeneralHardware.DeviceSync
{
    public delegate void DataTransferDelegate();

    public interface IDeviceSync
    {
        IPatientList PatientList { get; }

        ICombinedProtocolList CombinedProtocolList { get; }

        event DataTransferDelegate DataTransferEvent;

        void NotifyDataTransferEvent();
    }
}
