// Part of the instrument stand-in: the patient selected on a simulated instrument, with the
// session XML its caller gives it.
using System.Collections.Generic;
using Ixtador.Spirit.ClinicInformation.Interface;

namespace Stubs.Instrument
{
    public class SimulatedPatient : IPatient
    {
        private readonly List<string> xmlSessions = new List<string>();

        public SimulatedPatient(params string[] xmlSessions)
        {
            this.xmlSessions.AddRange(xmlSessions);
            CurrentXmlSession = string.Empty;
        }

        /// <summary>
        /// The patient's sessions, most recent first.
        /// </summary>
        public IEnumerable<string> XmlSessions
        {
            get { return xmlSessions; }
        }

        /// <summary>
        /// The session being measured.
        /// </summary>
        public string CurrentXmlSession { get; set; }

        public void ClearSession()
        {
            CurrentXmlSession = string.Empty;
        }
    }
}
