/*
 * Declares the fixed set of units a measured value can carry, each with a moniker and the short
 * text shown next to a number. A static constructor creates all seven, and the private constructor
 * keeps the set closed.
 */
namespace ValbeLia.IxtadorCore.Framework
{
    /// <summary>
    /// The unit a measured value is expressed in.
    /// </summary>
    public sealed class Unit : Enumeration<Unit>
    {
        public static readonly Unit Ml;
        public static readonly Unit Mmho;
        public static readonly Unit MlMmho;
        public static readonly Unit DaPa;
        public static readonly Unit Millisecond;
        public static readonly Unit Decibel;
        public static readonly Unit Hertz;

        static Unit()
        {
            Ml = new Unit("Ml", "ml");
            Mmho = new Unit("Mmho", "mmho");
            MlMmho = new Unit("MlMmho", "ml/mmho");
            DaPa = new Unit("DaPa", "daPa");
            Millisecond = new Unit("Millisecond", "ms");
            Decibel = new Unit("Decibel", "dB");
            Hertz = new Unit("Hertz", "Hz");
        }

        /// <summary>
        /// Private, so the fields above are the only instances that can exist.
        /// </summary>
        private Unit(string moniker, string linguaFranca)
            : base(moniker, linguaFranca)
        {
        }
    }
}
