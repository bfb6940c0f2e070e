/*
 * Enumerations that the audiometer interfaces share: the stimulus signal kinds, the output
 * transducers, the filter applied to a level, the tone switch mode and the free field switch.
 */
namespace ZALNERO.Common.GeneralHardware.Audiometer
{
	public enum SignalType
	{
		None, Off, Tone, PureTone, Pulsed, Warble, FmTone, ToneBurst, Click,
		WhiteNoise, SpeechNoise, SpeechNoiseIltass, NarrowBandNoise, Narrowband, BandNoise, PinkNoise, PediatricNoise, Noise, Ten,
		WhiteNoiseSpeech, ALNBroadbandSpeech, BabelBroadbandSpeech, Babble,
		Speech, Speech_signal, InternalSpeech, Wave, WaveFileLeft, WaveFileRight,
		Mic, Mic2, MicRight, MicSpeech, ExternalMicrophone, ExternalInput, ExternalLeft, ExternalRight,
		InvertOther, DuplicateOther, ElectromagneticTransducer, CalibrationReceiver, PulsedMHAFMwithIT3serie
	}

	public enum OutputTransducer
	{
		/// <summary>
		/// None, Unknown and Sypass are all the value 0, so code cannot tell them apart, and a
		/// switch can hold only one case label for the three. AC_Left is therefore 1, and each
		/// later member is one more than the member before it.
		/// </summary>
		None, Unknown = None, Sypass = None,
		AC_Left, AC_Right, HF_AC_Left, HF_AC_Right, Phones, HD25, Insert_Left, Insert_Right, Insert_Mask,
		Bone, Bone_Left, Bone_Right, Bone_Left_Reference, Bone_Right_Reference, BC_Bilat, B71, Bone_Hammerle,
		FreeField, FreeField2, Speaker_1, Speaker_2, Speaker3, Speaker4, Speaker_Left, Speaker_Right,
		Monitor, StereoMonitor, HighFreqMonitor, Talk_Forward, Talk_Back, Aux_1, II_Reference
	}

	public enum FilterType
	{
		/// <summary>
		/// FilterType.FreeField and OutputTransducer.FreeField belong to different enums and have
		/// unrelated numeric values.
		/// </summary>
		None, Linear, NonLinear, FreeField
	}

	public enum ToneSwitchMode
	{
		Continuous, Pulsed
	}

	public enum FreeFieldMode
	{
		Off, On
	}
}
