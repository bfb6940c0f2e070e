/*
 * Pairs each tympanometry pressure-rate choice with a display moniker and a numeric Value in
 * daPa/sec. The static constructor creates all six instances once and makes _12Point5DaPaSec the
 * DefaultValue.
 */
using ValbeLia.IxtadorCore.Framework;

namespace ValbeLia.DorbeNex.Domain.Model
{
    /// <summary>
    /// Defines the characteristics on pressure rate equipped to tympanometry
    /// </summary>
    public sealed class PressureRate : Enumeration<PressureRate>
    {
        #region TypeMembers

        public static readonly PressureRate _12Point5DaPaSec;
        public static readonly PressureRate _50DaPaSec;
        public static readonly PressureRate _200DaPaSec;
        public static readonly PressureRate _600DaPaSec;
        public static readonly PressureRate _400DaPaSec;
        public static readonly PressureRate Manual;

        static PressureRate()
        {
            _12Point5DaPaSec = new PressureRate("12.5 daPa/sec",12.5);
            _50DaPaSec = new PressureRate("50 daPa/sec", 50);
            _200DaPaSec = new PressureRate("200 daPa/sec", 200);
            _600DaPaSec = new PressureRate("600/200 daPa/sec", 600);
            _400DaPaSec = new PressureRate("400 daPa/sec", 400);
            // Manual has no fixed rate, so its Value is 0.
            Manual = new PressureRate("Manual", 0);
            DefaultValue = _12Point5DaPaSec;
        }

        #endregion

        #region Properties and Construction

        /// <summary>
        /// Value is set only by the private constructor from its second argument and is never
        /// parsed from the moniker: _600DaPaSec has the moniker "600/200 daPa/sec" but a Value of
        /// 600.
        /// </summary>
        public double Value { get; private set; }

        private PressureRate(string moniker, double value)
            : base(moniker)
        {
            Value = value;
        }

        #endregion
    }
}
