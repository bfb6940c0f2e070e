namespace ZALNERO.Common.GeneralHardware.Audiometer
{
	/// <summary>
	/// One set of calibration values of the instrument.
	/// </summary>
	public class CalibrationDataSet
	{
	}
}
