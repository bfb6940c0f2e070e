namespace IXTADOR.RemoteAudFramework.IXTADOR.RemoteConnection
{
    using System;
    using global::IXTADOR.RemoteAudFramework.Models;
    using global::Ixtador.Spirit.ClinicInformation.Interface;
    using ZALNERO.Common.GeneralHardware;
    using ZALNERO.Common.GeneralHardware.Audiometer;
    using ZALNERO.Common.GeneralHardware.Auxiliary;

    /// <summary>
    /// Represents the different types of connection used.
    /// </summary>
    public enum ConnectionType
    {
        /// <summary>
        /// Connects to the device hardware directly, without going through instrument service
        /// </summary>
        Direct,

        /// <summary>
        /// Connects to the IS service.This is typically done when launching IAField.exe
        /// </summary>
        InstrumentService,
    }

    /// <summary>
    /// Device Manager responsible for connecting and managing the device.
    /// </summary>
    public interface IDeviceManager
    {
        /// <summary>
        /// Connects to device.
        /// </summary>
        /// <param name="connectionType">Type of the connection.</param>
        /// <param name="timeout">The timeout.</param>
        /// <returns>True if connected to device.</returns>
        bool ConnectToDevice(ConnectionType connectionType, int timeout);

        /// <summary>
        /// Configures the device manager from I service.
        /// This is only called when connecting thorugh instrument service.
        /// </summary>
        /// <returns>True if configuration Succesfull.</returns>
        bool ConfigureDeviceManagerFromIS(IGeneralHardware hardware); 

        /// <summary>
        /// Disconnects the device.
        /// </summary>
        void Disconnect();

        /// <summary>
        /// Validates if the hardware device can establish a connection.
        /// </summary>
        /// <returns>True if connection possible</returns>
        bool ValidateCanConnect();

        /// <summary>
        /// Gets the current session ID.
        /// </summary>
        /// <returns>returns GUID type.</returns>
        Guid GetCurrentSessionID();

        /// <summary>
        /// Gets or sets a value indicating whether this instance is connected.
        /// </summary>
        /// <value><c>true</c> if this instance is connected; otherwise, <c>false</c>.</value>
        bool IsConnected { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is high freq calibrated.
        /// </summary>
        /// <value><c>true</c> if this instance is high freq calibrated; otherwise, <c>false</c>.</value>
        bool IsHighFreqCalibrated { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether we should set pc control mode.
        /// </summary>
        /// <value><c>true</c> if [pc control mode]; otherwise, <c>false</c>.</value>
        bool SetPcControlMode { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is licensed.
        /// </summary>
        /// <value><c>true</c> if this instance is licensed; otherwise, <c>false</c>.</value>
        bool IsLicensed { get; set; }

        /// <summary>
        /// Gets or sets the state of the license
        /// </summary>
        /// <value>The state of the license.</value>
        LicenseStatus LicenseState { get; set; }

        /// <summary>
        /// Gets or sets the device.
        /// </summary>
        /// <value>The device.</value>
        IGeneralHardware Device { get; set; }

        /// <summary>
        /// Gets or sets the audiometer.
        /// </summary>
        /// <value>The audiometer.</value>
        IAudiometer Audiometer { get; set; }

        /// <summary>
        /// Gets or sets the remote aud.
        /// </summary>
        /// <value>The remote aud.</value>
        IIxtadorRemoteAudiometry RemoteAud { get; set; }

        /// <summary>
        /// Gets or sets the current session.
        /// </summary>
        /// <value>The current session.</value>
        ISession CurrentSession { get; set; }

        /// <summary>
        /// Gets or sets the file manager.
        /// </summary>
        /// <value>The file manager.</value>
        IFileHandler FileManager { get; set; }

        /// <summary>
        /// Gets or sets the remote logic.
        /// </summary>
        /// <value>The remote logic.</value>
        RemoteTestLogic RemoteLogic { get; set; }

        /// <summary>
        /// Gets or sets the speech manager.
        /// </summary>
        /// <value>The speech manager.</value>
        AUDCommonCE.SpeechWaveData.SpeechDataManager SpeechManager { get; set; }

        /// <summary>
        /// Gets or sets the keyboard.
        /// </summary>
        /// <value>The keyboard.</value>
        IAudiometerKeyboard Keyboard { get; set; }
    }

    /// <summary>
    /// An enumeration of the License Status
    /// </summary>
    public enum LicenseStatus
    {
        /// <summary>
        /// Not applicable
        /// </summary>
        NA,

        /// <summary>
        /// Device is licensed
        /// </summary>
        Licensed,

        /// <summary>
        /// Device is not licensed.
        /// </summary>
        NotLicensed,
    }
}
