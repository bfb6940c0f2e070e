namespace Ixtador.Spirit.ClinicInformation.Interface
{
    using System;

    /// <summary>
    /// The instrument's remote-audiometry service: the licence of the remote feature, the current
    /// session's data and the calibration of the speech CDs stored on the instrument.
    /// </summary>
    public interface IIxtadorRemoteAudiometry
    {
        Guid SessionID { get; }

        bool CheckFeatureLicense(string feature);

        /// <summary>
        /// Returns the calibration level of the named CD, or a negative value when the instrument
        /// does not know it.
        /// </summary>
        double GetCdCalibrationLevel(string cd);

        string GetSessionData(int slot);

        void UpdateSessionData(string data);
    }
}
