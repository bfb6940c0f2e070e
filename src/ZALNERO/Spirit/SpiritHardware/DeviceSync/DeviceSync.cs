/*
 * Provides the device-sync entry point that exposes a file-backed patient list and a data-transfer
 * event. Each instance builds its own PatientList from the given file handler. The second
 * constructor also subscribes to another IDeviceSync, so that its DataTransferEvent is passed on
 * to this object's own subscribers. There is no combined protocol list.
 */
using ZALNERO.Common.GeneralHardware.Auxiliary;
using ZALNERO.Common.GeneralHardware.DeviceSync;

namespace ZALNERO.Spirit.SpiritHardware.DeviceSync
{
    public class DeviceSync : IDeviceSync
    {
        private readonly PatientList patientList;
        /// <summary>
        /// Backing field for the custom event accessors. It stays null until the first handler
        /// subscribes, which is why every call through it is guarded.
        /// </summary>
        private DataTransferDelegate dataTransferDelegate;

        public DeviceSync(IFileHandler fileHandler)
        {
            patientList = new PatientList(fileHandler);
        }

        /// <summary>
        /// Relays the other instance's DataTransferEvent through DeviceSyncOnDataTransferEvent. The
        /// subscription is never removed, so the other object keeps a reference to this one.
        /// </summary>
        public DeviceSync(IFileHandler fileHandler, IDeviceSync deviceSync)
        {
            patientList = new PatientList(fileHandler);
            deviceSync.DataTransferEvent += DeviceSyncOnDataTransferEvent;
        }

        private void DeviceSyncOnDataTransferEvent()
        {
            if (dataTransferDelegate != null)
                dataTransferDelegate();
        }

        public IPatientList PatientList
        {
            get { return patientList; }
        }

        public ICombinedProtocolList CombinedProtocolList
        {
            get { return null; }
        }

        public event DataTransferDelegate DataTransferEvent
        {
            add { dataTransferDelegate += value; }
            remove { dataTransferDelegate -= value; }
        }

        /// <summary>
        /// Raises DataTransferEvent by hand. If no handler is subscribed, nothing happens.
        /// </summary>
        public void NotifyDataTransferEvent()
        {
            if (dataTransferDelegate != null)
                dataTransferDelegate();
        }
    }
}
