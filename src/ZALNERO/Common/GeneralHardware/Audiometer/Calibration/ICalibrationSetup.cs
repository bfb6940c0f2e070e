namespace ZALNERO.Common.GeneralHardware.Audiometer.Calibration
{
	/// <summary>
	/// The instrument's calibration: the free field setup and the transducer fitted to each output.
	/// </summary>
	public interface ICalibrationSetup
	{
		IFreeFieldSetup FreeFieldSetup { get; }

		ITransducerSetup GetTransducerSetup(OutputTransducer output);
	}

	/// <summary>
	/// The free field configuration; its low 16 bits hold the number of speakers.
	/// </summary>
	public interface IFreeFieldSetup
	{
		int FreeFieldConfiguration { get; }
	}

	/// <summary>
	/// The transducer calibrated for one output.
	/// </summary>
	public interface ITransducerSetup
	{
		TransducerType TransducerType { get; }
	}

	/// <summary>
	/// The kind of transducer calibrated for an output; None when the output has none.
	/// </summary>
	public enum TransducerType
	{
		None, Phone, Insert, Bone, Speaker, HighFrequencyPhone
	}

}
