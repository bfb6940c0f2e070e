using System;
using System.Collections.Generic;

namespace ValbeLia.IxtadorCore.Framework
{
    /// <summary>
    /// A value with its unit. Two values are equal when both value and unit are equal, so they
    /// serve as dictionary keys.
    /// </summary>
    public class UnitizedValue<TValue>
    {
        public UnitizedValue(TValue value, Unit unit)
        {
            Value = value;
            Unit = unit;
        }

        public TValue Value { get; private set; }

        public Unit Unit { get; private set; }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
                return true;
            var that = obj as UnitizedValue<TValue>;
            return that != null && GetType() == that.GetType() &&
                   EqualityComparer<TValue>.Default.Equals(Value, that.Value) && Equals(Unit, that.Unit);
        }

        public override int GetHashCode()
        {
            return EqualityComparer<TValue>.Default.GetHashCode(Value) ^ (Unit == null ? 0 : Unit.GetHashCode());
        }

        public override string ToString()
        {
            var unit = Unit == null ? string.Empty : Unit.ToString();
            return unit.Length == 0 ? String.Format("{0}", Value) : String.Format("{0} {1}", Value, unit);
        }
    }
}
