namespace ZALNERO.Common.GeneralHardware.Audiometer
{
	/// <summary>Raised when a wave file has played to its end.</summary>
	public delegate void PlaybackEndedDelegate();

	/// <summary>Raised with each response the patient gives.</summary>
	public delegate void PatientResponseDelegate(AUDCommonCE.Enums.PatientResponse response);

	/// <summary>Raised when a measurement ends.</summary>
	public delegate void EndMeasurementDelegate();
}
