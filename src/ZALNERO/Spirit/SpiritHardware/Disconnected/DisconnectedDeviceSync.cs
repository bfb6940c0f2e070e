/*
 * Stands in for device sync when no device is connected. It serves as its own empty patient list.
 * Every patient operation is a no-op or returns null or nothing, and Clients yields no items. The
 * data-transfer event still works like a normal event, so subscribers can be notified.
 */
using System;
using System.Collections.Generic;
using ZALNERO.Common.GeneralHardware.DeviceSync;

namespace ZALNERO.Spirit.SpiritHardware.Disconnected
{
    class DisconnectedDeviceSync : IDeviceSync, IPatientList
    {
        /// <summary>
        /// Returns itself, since this class also implements IPatientList.
        /// </summary>
        public IPatientList PatientList { get { return this; } }
        public ICombinedProtocolList CombinedProtocolList { get { return null; } }

        private DataTransferDelegate dataTransferDelegate;
        public event DataTransferDelegate DataTransferEvent
        {
            add { dataTransferDelegate += value; }
            remove { dataTransferDelegate -= value; }
        }
        public void NotifyDataTransferEvent()
        {
            if (dataTransferDelegate != null)
                dataTransferDelegate();
        }


        public void Load()
        {
        }

        public void Save()
        {
        }

        public IPatient NewPatient(Guid guid, string firstName, string lastName, string address, string zip,
                                   DateTime birthDate, string phone, string id)
        {
            // Callers get null instead of a patient object.
            return null;
        }

        public void RemovePatient(IPatient patient)
        {
        }

        public void Swap(int patient1Index, int patient2Index)
        {
        }

        public IPatient this[int index]
        {
            get { return null; }
        }

        public bool ListChanged { get; set; }

        public void DeleteSessions()
        {
        }

        public void SaveClients(IEnumerable<IPatient> clients)
        {
        }

        public IEnumerable<IPatient> Clients
        {
            // An iterator with yield break returns an empty sequence, not null.
            get { yield break; }
        }
    }
}
