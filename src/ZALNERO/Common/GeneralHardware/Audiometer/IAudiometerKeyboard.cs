namespace ZALNERO.Common.GeneralHardware.Audiometer
{
	/// <summary>
	/// The audiometer's front-panel keyboard.
	/// </summary>
	public interface IAudiometerKeyboard
	{
	}
}
