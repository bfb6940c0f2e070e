/*
 * Seven signals, each created once in the static constructor before the type is first used; the
 * sealed class and private constructor keep the set closed, so a new signal needs a new field and
 * assignment here.
 */
using ValbeLia.IxtadorCore.Framework;

namespace ValbeLia.IxtadorAudiometry.Domain.Model
{
    /// <summary>
    /// The signal presented on a channel, also used for the masking noise.
    /// </summary>
    public sealed class Stimulus : Enumeration<Stimulus>
    {
        public static readonly Stimulus Tone;
        public static readonly Stimulus NarrowbandNoise;
        public static readonly Stimulus WhiteNoise;
        public static readonly Stimulus SpeechNoise;
        public static readonly Stimulus Mic;
        public static readonly Stimulus ExtA;
        public static readonly Stimulus ExtB;

        static Stimulus()
        {
            // Each moniker passed to the base matches the name of the field it is stored in.
            Tone = new Stimulus("Tone");
            NarrowbandNoise = new Stimulus("NarrowbandNoise");
            WhiteNoise = new Stimulus("WhiteNoise");
            SpeechNoise = new Stimulus("SpeechNoise");
            Mic = new Stimulus("Mic");
            ExtA = new Stimulus("ExtA");
            ExtB = new Stimulus("ExtB");
        }

        private Stimulus(string moniker)
            : base(moniker)
        {
        }
    }
}
