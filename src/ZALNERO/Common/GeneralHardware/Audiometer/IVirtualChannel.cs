namespace ZALNERO.Common.GeneralHardware.Audiometer
{
	/// <summary>
	/// One virtual channel of the audiometer: the stimulus settings, and the hardware channels it
	/// drives.
	/// </summary>
	public interface IVirtualChannel
	{
		IHardwareChannel HardwareChannel1 { get; }

		IHardwareChannel HardwareChannel2 { get; }

		IHardwareChannel HardwareChannel3 { get; }

		double Level { get; set; }

		double Frequency { get; set; }

		SignalType SignalType { get; set; }

		ToneSwitchMode ToneSwitchMode { get; set; }

		FilterType FilterType { get; set; }

		bool ToneSwitch { get; set; }

		bool Mute { get; set; }

		bool ExtendedRange { get; set; }
	}
}
