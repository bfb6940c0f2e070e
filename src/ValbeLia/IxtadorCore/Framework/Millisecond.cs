namespace ValbeLia.IxtadorCore.Framework
{
    /// <summary>
    /// A duration in whole milliseconds.
    /// </summary>
    public class Millisecond : UnitizedValue<int>
    {
        public Millisecond(int value)
            : base(value, Unit.Millisecond)
        {
        }

        /// <summary>
        /// The duration in seconds, e.g. 1500 gives 1.5.
        /// </summary>
        public double Seconds
        {
            get { return Value / 1000.0; }
        }
    }
}
