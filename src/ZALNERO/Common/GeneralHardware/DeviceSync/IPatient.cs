/*
 * Describes a patient record for device sync: identity and contact fields, the combined and XML
 * sessions stored for it, and read-only flags. It is comparable through both the generic and
 * non-generic interfaces, so lists of patients can be sorted.
 */
using System;
using System.Collections.Generic;

namespace ZALNERO.Common.GeneralHardware.DeviceSync
{
    public interface IPatient : IComparable<IPatient>, IComparable
    {
        Guid UniqueId { get; set; }

        string FirstName { get; set; }

        string LastName { get; set; }

        string Address { get; set; }

        string Zip { get; set; }

        DateTime BirthDate { get; set; }

        string Telephone { get; set; }

        string Id { get; set; }

        bool HasData { get; }

        bool HasIdentification { get; }

        /// <summary>
        /// The combined sessions come as a mutable list. RemoveCombinedSessions removes a batch of
        /// them in one call, while the XML sessions can only be enumerated.
        /// </summary>
        IList<ICombinedSession> CombinedSessions { get; }

        void RemoveCombinedSessions(IEnumerable<ICombinedSession> combinedSessions);

        IEnumerable<IXmlSession> XmlSessions { get; }

        bool ChangesSaved { get; }

        void LoadInfo();
    }
}
