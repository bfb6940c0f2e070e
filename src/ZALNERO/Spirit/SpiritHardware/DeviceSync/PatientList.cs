/*
 * Keeps an in-memory list of patients backed by subfolders of the documents folder. Reads go
 * through Clients, which reloads from disk whenever ListChanged is true. The flag starts true, so
 * the first read loads the list. New patients are added to the cache and get a folder at once.
 * Removal deletes the folder and marks the list for reloading, while DeleteSessions removes every
 * cached folder. Swap and SaveClients are not supported.
 */
using ZALNERO.Common.GeneralHardware.Auxiliary;
using ZALNERO.Common.GeneralHardware.DeviceSync;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZALNERO.Spirit.SpiritHardware.DeviceSync
{
    class PatientList : IPatientList
    {
        private readonly IFileHandler fileHandler;
        private readonly string path;
        
        private readonly List<IPatient> clients = new List<IPatient>();

        public PatientList(IFileHandler fileHandler)
        {
            this.fileHandler = fileHandler;
            // Patient folders are later built by concatenating onto this path.
            path = fileHandler.GetFolderPath(DirectoryLocation.DOCUMENTS);
            ListChanged = true;
        }

        public void Load()
        {
            clients.Clear();
            clients.AddRange(ReadClients());
            ListChanged = false;
        }

        public void Save()
        {
        }

        /// <summary>
        /// Only guid, names and id reach the Patient. Address, zip, birthDate and phone are
        /// accepted but not stored. ListChanged is left as is, because the new patient is already
        /// in the cache.
        /// </summary>
        public IPatient NewPatient(Guid guid, string firstName, string lastName, string address, string zip,
                                   DateTime birthDate, string phone, string id)
        {
            var newPatient = new Patient(path, guid, firstName, lastName, id, fileHandler);
            clients.Add(newPatient);
            newPatient.Save();
            return newPatient;
        }

        /// <summary>
        /// The cast throws InvalidCastException for any IPatient that is not a Patient. Setting
        /// ListChanged makes the next Clients read rebuild the list from disk.
        /// </summary>
        public void RemovePatient(IPatient patient)
        {
            clients.Remove(patient);
            ((Patient)patient).Delete();
            ListChanged = true;
        }

        public void Swap(int patient1Index, int patient2Index)
        {
            throw new NotSupportedException();
        }

        public IPatient this[int index]
        {
            get { return clients[index]; }
        }

        public bool ListChanged { get; set; }

        /// <summary>
        /// Deletes the folder of every patient currently cached and empties the cache. ListChanged
        /// is not set, so Clients returns the empty list until something else flags a reload.
        /// </summary>
        public void DeleteSessions()
        {
            foreach (var client in clients)
                ((Patient)client).Delete();
            clients.Clear();
        }

        public void SaveClients(IEnumerable<IPatient> clients)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<IPatient> Clients
        {
            get
            {
                if (ListChanged)
                    Load();
                return clients;
            }
        }

        /// <summary>
        /// The directory names are read into a list up front. Load then runs this lazy iterator to
        /// completion through AddRange.
        /// </summary>
        private IEnumerable<IPatient> ReadClients()
        {
            var directories = fileHandler.GetDirectoryNames(path).ToList();
            foreach (var patientPath in directories)
            {
                // Folders with fewer than three underscore-separated parts give null and are
                // skipped.
                var ids = Patient.GetIdsFromPath(path + patientPath);
                if (ids == null)
                    continue;
                Patient patient;
                try
                {
                    patient = new Patient(path + patientPath, ids, fileHandler);
                }
                catch (FormatException)
                {
                    // Folders whose ids do not parse are ignored as well.
                    continue;
                }
                yield return patient;
            }
        }
    }
}
