using ValbeLia.IxtadorCore.Framework;

namespace ValbeLia.IxtadorCore.Domain.Model
{
    /// <summary>
    /// A frequency in Hz.
    /// </summary>
    public class Hertz : UnitizedValue<double>
    {
        public Hertz(double value)
            : base(value, Unit.Hertz)
        {
        }
    }
}
