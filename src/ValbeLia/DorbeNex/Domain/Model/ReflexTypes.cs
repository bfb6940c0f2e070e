/*
 * Enumerates four reflex measurement kinds, Threshold, Growth, Decay and Latency, each with a
 * moniker equal to its field name. The static constructor creates them once and makes Threshold
 * the DefaultValue.
 */
using ValbeLia.IxtadorCore.Framework;

namespace ValbeLia.DorbeNex.Domain.Model
{
    public sealed class ReflexTypes : Enumeration<ReflexTypes>
    {
        public static readonly ReflexTypes Threshold;
        public static readonly ReflexTypes Growth;
        public static readonly ReflexTypes Decay;
        public static readonly ReflexTypes Latency;

        static ReflexTypes()
        {
            Threshold = new ReflexTypes("Threshold");
            Growth = new ReflexTypes("Growth");
            Decay = new ReflexTypes("Decay");
            Latency = new ReflexTypes("Latency");
            DefaultValue = Threshold;
        }

        /// <summary>
        /// The constructor is private, so only these four instances exist.
        /// </summary>
        private ReflexTypes(string moniker)
            : base(moniker)
        {
        }
    }
}
