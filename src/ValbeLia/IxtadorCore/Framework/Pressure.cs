namespace ValbeLia.IxtadorCore.Framework
{
    /// <summary>
    /// A pressure in whole daPa.
    /// </summary>
    public class Pressure : UnitizedValue<int>
    {
        public Pressure(int value)
            : base(value, Unit.DaPa)
        {
        }
    }
}
