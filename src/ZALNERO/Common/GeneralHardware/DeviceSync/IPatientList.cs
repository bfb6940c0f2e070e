/*
 * Describes an indexable list of patients that is loaded and saved as a whole. It also offers a
 * separate SaveClients call for a given set of patients.
 */
using System;
using System.Collections.Generic;

namespace ZALNERO.Common.GeneralHardware.DeviceSync
{
    public interface IPatientList
    {
        void Load();

        void Save();

        /// <summary>
        /// NewPatient takes every identity field at once, including the Guid, and returns the
        /// created IPatient.
        /// </summary>
        IPatient NewPatient(Guid guid, string firstName, string lastName, string address, string zip,
                            DateTime birthDate, string phone, string id);

        void RemovePatient(IPatient patient);

        /// <summary>
        /// Swap reorders two entries by the same indexes the indexer reads.
        /// </summary>
        void Swap(int patient1Index, int patient2Index);

        IPatient this[int index] { get; }

        bool ListChanged { get; set; }

        void DeleteSessions();

        void SaveClients(IEnumerable<IPatient> clients);

        IEnumerable<IPatient> Clients { get; }
    }
}
