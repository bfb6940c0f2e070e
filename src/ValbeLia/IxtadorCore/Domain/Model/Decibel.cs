using System.Globalization;
using ValbeLia.IxtadorCore.Framework;

namespace ValbeLia.IxtadorCore.Domain.Model
{
    /// <summary>
    /// A level in dB.
    /// </summary>
    public class Decibel : UnitizedValue<double>
    {
        public Decibel(double value)
            : base(value, Unit.Decibel)
        {
        }

        /// <summary>
        /// Reads a number such as "12.5" (invariant culture); text that is not a number gives
        /// null.
        /// </summary>
        public static Decibel Convert(string value)
        {
            double result;
            return double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? new Decibel(result) : null;
        }

        public static implicit operator double(Decibel decibel)
        {
            return decibel.Value;
        }
    }
}
