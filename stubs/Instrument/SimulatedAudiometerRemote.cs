// Stand-in for the remote-audiometry service of a simulated AudioStar. Its licence check always
// refuses: the simulated instrument holds no licence. It keeps the session data and the CD
// calibration its caller sets, and the instrument's PC-control mode.
using System;
using System.Collections.Generic;
using Ixtador.Spirit.ClinicInformation.Interface;
using ZALNERO.Common.GeneralHardware;

namespace Stubs.Instrument
{
    public class SimulatedAudiometerRemote : IIxtadorRemoteAudiometry, IPcControlMode
    {
        private readonly Dictionary<int, string> sessionData = new Dictionary<int, string>();
        private readonly Dictionary<string, double> cdCalibration = new Dictionary<string, double>();
        private readonly List<string> licenceRequests = new List<string>();

        public SimulatedAudiometerRemote()
        {
            SessionID = Guid.NewGuid();
            PcControlMode = PcControlMode.NoPcControl;
        }

        public Guid SessionID { get; private set; }

        public PcControlMode PcControlMode { get; set; }

        /// <summary>
        /// The features the PC asked a licence for.
        /// </summary>
        public IList<string> LicenceRequests
        {
            get { return licenceRequests; }
        }

        public bool CheckFeatureLicense(string feature)
        {
            licenceRequests.Add(feature);
            return false;
        }

        public bool TrySetPcControlMode(PcControlMode newPcControlMode)
        {
            PcControlMode = newPcControlMode;
            return true;
        }

        /// <summary>
        /// Stores a CD's calibration level on the instrument.
        /// </summary>
        public void SetCdCalibrationLevel(string cd, double level)
        {
            cdCalibration[cd] = level;
        }

        public double GetCdCalibrationLevel(string cd)
        {
            double level;
            return cdCalibration.TryGetValue(cd, out level) ? level : -1;
        }

        /// <summary>
        /// Slot 1 holds the patient.
        /// </summary>
        public string GetSessionData(int slot)
        {
            string data;
            return sessionData.TryGetValue(slot, out data) ? data : null;
        }

        public void UpdateSessionData(string data)
        {
            sessionData[1] = data;
        }
    }
}
