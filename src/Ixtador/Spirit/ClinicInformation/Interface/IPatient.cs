using System.Collections.Generic;

namespace Ixtador.Spirit.ClinicInformation.Interface
{
    /// <summary>
    /// The instrument's current patient.
    /// </summary>
    public interface IPatient
    {
        /// <summary>
        /// The patient's session XML, most recent first.
        /// </summary>
        IEnumerable<string> XmlSessions { get; }

        string CurrentXmlSession { get; }

        void ClearSession();
    }
}
