/*
 * Maps the test's input channels to audiometer signal types and back, and groups inputs as noise,
 * wave file or microphone. The two switches are not exact inverses: Tone and PureTone both come
 * back as Tone, FmTone and Warble both come back as Wable_tone, and the ear-routed Wavefile comes
 * back as a fixed side. For example, Wavefile with EarSide.Right gives WaveFileRight, which maps
 * back to Wavefile2, not Wavefile. Values with no case fall to Off in one direction and to
 * Undefined in the other. EnumConverter only forwards to GetAsSignalType.
 */
using IXTADOR.Common;
using ZALNERO.Common.GeneralHardware.Audiometer;

namespace AUDCommonCE.Enums
{
    /// <summary>
    /// Converts between the test's InputChannel and the audiometer's SignalType, and sorts the
    /// inputs into noises, wave files and microphones.
    /// </summary>
    public static class InputChannelExtensions
    {
        /// <summary>
        /// Returns the audiometer signal for an input. A plain wave file plays from the side of
        /// the ear it is routed to.
        /// </summary>
        public static SignalType GetAsSignalType(this InputChannel inputChannel, EarSide earSide)
        {
            // Each input has exactly one signal except Wavefile, whose side depends on earSide; a
            // new InputChannel value needs a case here and in SignalType2InputChannel, or it
            // becomes Off.
            switch (inputChannel)
            {
                case InputChannel.Tone:
                    return SignalType.Tone;
                case InputChannel.Wable_tone:
                    return SignalType.FmTone;
                case InputChannel.Pulsed:
                    return SignalType.Pulsed;
                case InputChannel.NB:
                    return SignalType.NarrowBandNoise;
                case InputChannel.WN:
                    return SignalType.WhiteNoise;
                case InputChannel.WhiteNoiseSpeech:
                    return SignalType.WhiteNoiseSpeech;
                case InputChannel.TEN_Noise:
                    return SignalType.Ten;
                case InputChannel.SN:
                    return SignalType.SpeechNoise;
                case InputChannel.KnasterNoise:
                    return SignalType.SpeechNoiseIltass;
                case InputChannel.Pediatric_Noise:
                    return SignalType.PediatricNoise;
                case InputChannel.Mic1:
                    return SignalType.Mic;
                case InputChannel.Mic2:
                    return SignalType.Mic2;
                case InputChannel.Mic3:
                    return SignalType.MicRight;
                case InputChannel.TalkForward:
                    return SignalType.MicSpeech;
                case InputChannel.CD1:
                    return SignalType.ExternalLeft;
                case InputChannel.CD2:
                    return SignalType.ExternalRight;
                case InputChannel.Wavefile:
                    // Only EarSide.Left picks the left wave file; Right, Both (which is also
                    // Bone), None and Undefined all give WaveFileRight.
                    return earSide == EarSide.Left ? SignalType.WaveFileLeft : SignalType.WaveFileRight;
                case InputChannel.Wavefile1:
                    return SignalType.WaveFileLeft;
                case InputChannel.Wavefile2:
                    return SignalType.WaveFileRight;
                // Undefined and any input without a case end here, so the audiometer is given no
                // signal rather than an exception.
                default:
                    return SignalType.Off;
            }
        }

        /// <summary>
        /// Returns the input for an audiometer signal; Undefined when the test has no such input.
        /// </summary>
        public static InputChannel SignalType2InputChannel(this SignalType signalType)
        {
            switch (signalType)
            {
                // PureTone and Warble below have no input of their own and are folded into Tone
                // and Wable_tone, so converting back loses that difference.
                case SignalType.Tone:
                case SignalType.PureTone:
                    return InputChannel.Tone;
                case SignalType.FmTone:
                case SignalType.Warble:
                    return InputChannel.Wable_tone;
                case SignalType.Pulsed:
                    return InputChannel.Pulsed;
                case SignalType.NarrowBandNoise:
                    return InputChannel.NB;
                case SignalType.WhiteNoise:
                    return InputChannel.WN;
                case SignalType.WhiteNoiseSpeech:
                    return InputChannel.WhiteNoiseSpeech;
                case SignalType.Ten:
                    return InputChannel.TEN_Noise;
                case SignalType.SpeechNoise:
                    return InputChannel.SN;
                case SignalType.SpeechNoiseIltass:
                    return InputChannel.KnasterNoise;
                case SignalType.PediatricNoise:
                    return InputChannel.Pediatric_Noise;
                case SignalType.Mic:
                    return InputChannel.Mic1;
                case SignalType.Mic2:
                    return InputChannel.Mic2;
                case SignalType.MicRight:
                    return InputChannel.Mic3;
                case SignalType.MicSpeech:
                    return InputChannel.TalkForward;
                case SignalType.ExternalLeft:
                    return InputChannel.CD1;
                case SignalType.ExternalRight:
                    return InputChannel.CD2;
                // Wave signals come back as the fixed-side inputs Wavefile1 and Wavefile2, never
                // as the ear-routed Wavefile.
                case SignalType.WaveFileLeft:
                    return InputChannel.Wavefile1;
                case SignalType.WaveFileRight:
                    return InputChannel.Wavefile2;
                // Off and every other signal without a case land here.
                default:
                    return InputChannel.Undefined;
            }
        }

        /// <summary>
        /// True only for the seven noise inputs; tones, microphones, TalkForward, the external CD
        /// inputs and wave files are not noise.
        /// </summary>
        public static bool IsNoise(this InputChannel inputChannel)
        {
            switch (inputChannel)
            {
                case InputChannel.NB:
                case InputChannel.WN:
                case InputChannel.WhiteNoiseSpeech:
                case InputChannel.TEN_Noise:
                case InputChannel.SN:
                case InputChannel.KnasterNoise:
                case InputChannel.Pediatric_Noise:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Covers the ear-routed Wavefile as well as both fixed-side wave inputs.
        /// </summary>
        public static bool IsWave(this InputChannel inputChannel)
        {
            return inputChannel == InputChannel.Wavefile || inputChannel == InputChannel.Wavefile1 || inputChannel == InputChannel.Wavefile2;
        }

        /// <summary>
        /// TalkForward is not counted here, even though it maps to the MicSpeech signal.
        /// </summary>
        public static bool IsMic(this InputChannel inputChannel)
        {
            return inputChannel == InputChannel.Mic1 || inputChannel == InputChannel.Mic2 || inputChannel == InputChannel.Mic3;
        }
    }

    /// <summary>
    /// Conversions between the test's enums and the audiometer's.
    /// </summary>
    public static class EnumConverter
    {
        /// <summary>
        /// Returns the audiometer signal for an input routed to the given ear.
        /// </summary>
        public static SignalType InputChannel2SignalType(InputChannel inputChannel, EarSide earSide)
        {
            // Gives the same result as the extension method, including Off for unmapped inputs and
            // the left-only rule for Wavefile.
            return inputChannel.GetAsSignalType(earSide);
        }
    }
}
