/*
 * Models one patient stored as a folder named first_last_id_guid under a root folder, with session
 * XML files inside that folder. The folder name is both written by the constructor that builds a
 * path and parsed back by GetIdsFromPath. PatientList uses the second form to rebuild patients
 * from disk. Sessions are read lazily from the folder and cached, and Save and Delete only create
 * or remove the folder. Address, zip, telephone and birth date stay at their constructor defaults
 * and are not persisted here.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZALNERO.Common.GeneralHardware.Auxiliary;
using ZALNERO.Common.GeneralHardware.DeviceSync;

namespace ZALNERO.Spirit.SpiritHardware.DeviceSync
{
    class Patient : IPatient
    {
        private readonly IFileHandler fileHandler;
        private readonly string path;
        private List<IXmlSession> xmlSessions;

        /// <summary>
        /// Shared setup for both public constructors. It sets the optional fields to empty strings
        /// and BirthDate to DateTime.MinValue.
        /// </summary>
        private Patient(IFileHandler fileHandler)
        {
            this.fileHandler = fileHandler;
            Address = "";
            Zip = "";
            BirthDate = new DateTime();
            Telephone = "";
        }

        /// <summary>
        /// Expects ids in the shape returned by GetIdsFromPath. new Guid throws FormatException
        /// when ids[3] is not a GUID, and PatientList catches that to skip the folder.
        /// </summary>
        public Patient(string path, string[] ids, IFileHandler fileHandler) : this(fileHandler)
        {
            this.path = path;
            FirstName = ids[0];
            LastName = ids[1];
            Id = ids[2];
            UniqueId = new Guid(ids[3]);
        }

        public Patient(string rootpath, Guid guid, string firstName, string lastName, string id, IFileHandler fileHandler) : this(fileHandler)
        {
            // The root is joined by plain concatenation with no separator. An empty guid leaves a
            // trailing underscore, so "Ann", "Lee", "42" gives "Ann_Lee_42_". GetIdsFromPath maps
            // that name back to Guid.Empty.
            path = rootpath + String.Format("{0}_{1}_{2}_{3}", firstName, lastName, id, guid == Guid.Empty ? string.Empty : guid.ToString());
            UniqueId = guid;
            FirstName = firstName;
            LastName = lastName;
            Id = id;
        }

        public Guid UniqueId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Address { get; set; }
        public string Zip { get; set; }
        public DateTime BirthDate { get; set; }
        public string Telephone { get; set; }
        public string Id { get; set; }
        /// <summary>
        /// Asks the file handler each time it is read, so it reflects the folder's current
        /// contents.
        /// </summary>
        public bool HasData { get { return fileHandler.GetFileNames(path).Length > 0; } }
        public bool HasIdentification { get { return false; } }

        public IList<ICombinedSession> CombinedSessions
        {
            get { return new ICombinedSession[0]; }
        }

        public void RemoveCombinedSessions(IEnumerable<ICombinedSession> combinedSessions)
        {
        }

        public IEnumerable<IXmlSession> XmlSessions
        {
            // Scans the folder only on first access and caches the result. XML files added later
            // are not seen by this instance.
            get { return xmlSessions ?? (xmlSessions = ReadXmlSessions().ToList()); }
        }

        public bool ChangesSaved { get { return true; } }

        public void LoadInfo()
        {
        }

        /// <summary>
        /// Orders by last name, then first name, then birth date, then UniqueId. Birth date is
        /// usually the default value, so in practice ties fall through to the GUID.
        /// </summary>
        public int CompareTo(IPatient other)
        {
            var result = LastName.CompareTo(other.LastName);
            if (result != 0)
                return result;
            result = FirstName.CompareTo(other.FirstName);
            if (result != 0)
                return result;
            result = BirthDate.CompareTo(other.BirthDate);
            if (result != 0)
                return result;
            result = UniqueId.CompareTo(other.UniqueId);
            return result;
        }

        public int CompareTo(object obj)
        {
            // Anything that is not an IPatient, including null, sorts before this patient.
            var patientInfo = obj as IPatient;
            if (patientInfo == null)
                return -1;
            return CompareTo(patientInfo);
        }

        /// <summary>
        /// Splits the folder name on underscores and needs at least three parts. "Ann_Lee_42" is
        /// resized to four parts with a null fourth part, which is then replaced by the empty-GUID
        /// string. Parts after the fourth are ignored by the constructor.
        /// </summary>
        public static string[] GetIdsFromPath(string path)
        {
            var filename = Path.GetFileName(path);
            var ids = filename.Split('_');
            if (ids.Length < 3)
                return null;
            if (ids.Length == 3)
                Array.Resize(ref ids, 4);
            if (ids[3] == null || ids[3] == "")
                ids[3] = Guid.Empty.ToString();
            return ids;
        }

        internal void Save()
        {
            fileHandler.CreateDirectory(path);
        }

        internal void Delete()
        {
            fileHandler.DeleteDirectory(path);
        }

        /// <summary>
        /// A file whose name XmlSession cannot parse throws in its constructor. That file is
        /// skipped rather than ending the enumeration.
        /// </summary>
        private IEnumerable<IXmlSession> ReadXmlSessions()
        {
            foreach (var filename in fileHandler.GetFileNames(path, "*.xml"))
            {
                XmlSession xmlSession;
                try
                {
                    // Uses a literal backslash as the separator between the patient folder and the
                    // file name.
                    xmlSession = new XmlSession(path + @"\" + filename, fileHandler);
                }
                catch (Exception)
                {
                    continue;
                }
                yield return xmlSession;
            }
        }
    }
}
