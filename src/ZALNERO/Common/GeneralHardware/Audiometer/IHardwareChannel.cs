namespace ZALNERO.Common.GeneralHardware.Audiometer
{
	/// <summary>
	/// A hardware output channel: the transducer it plays through and its limits.
	/// </summary>
	public interface IHardwareChannel
	{
		OutputTransducer Output { get; set; }

		SignalType SignalType { get; set; }

		bool ToneSwitch { get; set; }

		double MaxLevel { get; }
	}

	/// <summary>
	/// A monitor output of the audiometer.
	/// </summary>
	public interface IMonitor : IHardwareChannel
	{
	}
}
