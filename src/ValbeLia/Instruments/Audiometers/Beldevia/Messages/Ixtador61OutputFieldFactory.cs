using ValbeLia.IxtadorCore.Framework;
using ValbeLia.IxtadorCore.Framework.Constraints;
using ValbeLia.Instruments.Legacy.Messages;

namespace ValbeLia.Instruments.Audiometers.Beldevia.Messages
{
    /// <summary>
    /// The output field factory with the named-range and enumeration overloads that the short data
    /// record uses.
    /// </summary>
    public class Ixtador61OutputFieldFactory : Output.Ixtador61OutputFieldFactory
    {
        /// <summary>
        /// An enumeration field. With compareEquality the value must equal one of the
        /// enumeration's values, so null is refused.
        /// </summary>
        public void Create<TValue>(ref Field<TValue> field, bool compareEquality, TValue defaultValue)
            where TValue : Enumeration<TValue>
        {
            IConstraint<TValue> constraint = compareEquality ? new MustEqualOneOf<TValue>(Enumeration<TValue>.Values) : null;
            base.Create(ref field, constraint, defaultValue);
        }

        /// <summary>
        /// A decimal field whose value must lie within the inclusive range; it is written as
        /// value / scaleFactor.
        /// </summary>
        public void Create(ref Field<double> field, int fieldSize, double minimumInclusiveValue, double maximumInclusiveValue, double scaleFactor = 1)
        {
            base.Create(ref field, fieldSize, minimumInclusiveValue, maximumInclusiveValue, scaleFactor);
        }

        /// <summary>
        /// An integer field whose value must lie within the inclusive range.
        /// </summary>
        public void Create(ref Field<int> field, int fieldSize, int minimumInclusiveValue, int maximumInclusiveValue)
        {
            base.Create(ref field, fieldSize, minimumInclusiveValue, maximumInclusiveValue);
        }
    }
}
