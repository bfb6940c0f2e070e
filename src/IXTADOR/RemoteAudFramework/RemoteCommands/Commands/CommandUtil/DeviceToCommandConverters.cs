/*
 * Extension methods that turn audiometer device enums into the strings used in XML commands, plus
 * a test for whether an input channel counts as a frequency signal. They work in the opposite
 * direction to the lookups in ChannelSubCommandFactory. The transducer strings and most signal
 * strings here are exactly the texts those lookups match, so a value written by
 * CommandToXmlConverter parses back to itself. Each method is a switch with a default branch, so
 * no enum value is left without a result.
 */
namespace IXTADOR.RemoteAudFramework.RemoteCommands.Commands.CommandUtil
{
    using System.Linq;
    using AUDCommonCE.Enums;
    using global::IXTADOR.Common;
    using global::IXTADOR.Spirit.Audiometer.Enums;
    using ZALNERO.Common.GeneralHardware.Audiometer;

    /// <summary>
    /// Various conversion from device settings to command.
    /// </summary>
    public static class DeviceToCommandConverters
    {
        /// <summary>
        /// Transducers to XML command transducer.
        /// </summary>
        /// <param name="transducer">The transducer.</param>
        /// <returns>The xml command.</returns>
        public static string TransducerToXmlCommandTransducer(this Transducer transducer)
        {
            // Values with no case here, such as None, give an empty string, which GetTransducer
            // maps back to None.
            switch (transducer)
            {
                case Transducer.Phone:
                    return "Phone";
                case Transducer.BoneMastoid:
                    return "Bone-Mastoid";
                case Transducer.BoneForehead:
                    return "Bone-Forehead";
                case Transducer.FreeFieldSpeaker:
                    return "Speaker";
                case Transducer.Insert:
                    return "Insert";
                case Transducer.HighFrequencyPhone:
                    return "High Frequency Phone";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Earsides to XML command routing.
        /// </summary>
        /// <param name="ear">The ear.</param>
        /// <returns>The commnd.</returns>
        public static string EarsideToXmlCommandRouting(this EarSide ear)
        {
            switch (ear)
            {
                // Both is written as the combined routing "LeftRight"; an unlisted ear side gives
                // an empty string.
                case EarSide.Both:
                    return "LeftRight";
                case EarSide.Left:
                    return "Left";
                case EarSide.Right:
                    return "Right";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Determines whether [is frequency signal] [the specified input channel].
        /// </summary>
        /// <param name="inputChannel">The input channel.</param>
        /// <returns>True if valid.</returns>
        public static bool IsFrequencySignal(this InputChannel inputChannel)
        {
            // The test is inverted: only the listed channels return false, and every value not
            // listed returns true.
            switch (inputChannel)
            {
                case InputChannel.Pulsed:
                case InputChannel.WhiteNoise:
                case InputChannel.Strobe:
                case InputChannel.External1:
                case InputChannel.External2:
                case InputChannel.Mic1:
                case InputChannel.Mic2:
                case InputChannel.WaveFile1:
                case InputChannel.WaveFile2:
                case InputChannel.PediatricNoise:
                case InputChannel.Strobe2:
                case InputChannel.WhiteNoiseSpeech:
                    return false; 
                default:
                    return true;
            }
        }

        /// <summary>
        /// Signals the type to XML command signal.
        /// </summary>
        /// <param name="signal">The signal.</param>
        /// <returns>The command.</returns>
        public static string SignalTypeToXmlCommandSignal(this SignalType signal)
        {
            switch (signal)
            {
                // Off is written as lower-case "off". GetSignalType does not match that exactly,
                // but its fallback is Off, so Off still reads back as Off.
                case SignalType.Off:
                    return "off";
                case SignalType.Tone:
                    return "Tone";
                case SignalType.FmTone:
                    return "FmTone";
                case SignalType.NarrowBandNoise:
                    return "NarrowBandNoise";
                case SignalType.WhiteNoise:
                    return "WhiteNoise";
                case SignalType.WhiteNoiseSpeech:
                    return "WhiteNoiseSpeech";
                case SignalType.ExternalLeft:
                    return "ExternalLeft";
                case SignalType.ExternalRight:
                    return "ExternalRight";
                case SignalType.WaveFileLeft:
                    return "WaveFileLeft";
                case SignalType.WaveFileRight:
                    return "WaveFileRight";
                // DuplicateOther and InvertOther, like SpeechNoiseIltass, "TEN noise" and the
                // default string below, have no entry in GetSignalType, so they parse back as Off.
                case SignalType.DuplicateOther:
                    return "DuplicateOther";
                case SignalType.InvertOther:
                    return "InvertOther";
                // All four microphone variants collapse to "Mic", which parses back as Mic, so
                // Mic2, MicSpeech and MicRight become Mic after a round trip.
                case SignalType.Mic:
                case SignalType.Mic2:
                case SignalType.MicSpeech:
                case SignalType.MicRight:
                    return "Mic";
                case SignalType.SpeechNoiseIltass:
                    return "SpeechNoiseIltass";
                case SignalType.Ten:
                    return "TEN noise";
                case SignalType.PediatricNoise:
                    return "PediatricNoise";
                default:
                    return "unknonn";
            }
        }
    }
}
