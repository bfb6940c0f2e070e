using ValbeLia.IxtadorCore.Framework;
using ValbeLia.DorbeNex.Properties;

namespace ValbeLia.DorbeNex.Domain.Model
{
    /// <summary>
    ///   Calibration is set to a particular sound level at a specific frequency, for either 226 hz,
    ///   678 hz, or 1000 hz
    /// </summary>
    public sealed class ProbeTone : Enumeration<ProbeTone>
    {
        /// <summary>
        /// Represents the probe tone at 226 Hz for Equipment
        /// </summary>
        public static readonly ProbeTone Hz226;
        /// <summary>
        /// Represents the probe tone at 678 Hz for Equipment
        /// </summary>
        public static readonly ProbeTone Hz678;
        /// <summary>
        /// Represents the probe tone at 1000 Hz for Equipment
        /// </summary>
        public static readonly ProbeTone Hz1000;

        /// <summary>
        /// 226 Hz is the default when no probe tone is chosen.
        /// </summary>
        static ProbeTone()
        {
            // Monikers are fixed identifiers; the display text comes from localized resources.
            Hz226 = new ProbeTone("Hz226", Resources.Hz226);
            Hz678 = new ProbeTone("Hz678", Resources.Hz678);
            Hz1000 = new ProbeTone("Hz1000", Resources.Hz1000);
            DefaultValue = Hz226;
        }

        private ProbeTone(string moniker, string linguaFranca)
            : base(moniker, linguaFranca)
        {
        }
    }
}
