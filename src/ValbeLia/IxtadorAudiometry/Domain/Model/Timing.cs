/*
 * Steady or pulsed presentation as a closed set of two values; the private constructor lets no
 * code outside this class create another.
 */
using ValbeLia.IxtadorCore.Framework;

namespace ValbeLia.IxtadorAudiometry.Domain.Model
{
    /// <summary>
    /// How the stimulus is presented in time.
    /// </summary>
    public sealed class Timing : Enumeration<Timing>
    {
        public static readonly Timing Steady;
        public static readonly Timing Pulsed;

        static Timing()
        {
            Steady = new Timing("Steady");
            Pulsed = new Timing("Pulsed");
        }

        private Timing(string moniker)
            : base(moniker)
        {
        }
    }
}
