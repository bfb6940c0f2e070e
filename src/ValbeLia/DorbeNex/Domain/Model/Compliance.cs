/*
 * Holds a double that is always paired with the Unit.MlMmho unit.
 */
using ValbeLia.IxtadorCore.Framework;

namespace ValbeLia.DorbeNex.Domain.Model
{
    public class Compliance : UnitizedValue<double>
    {
        public Compliance(double value):base(value, Unit.MlMmho)
        {
            
        }
    }
}
