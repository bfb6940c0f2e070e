using System.IO;
using ValbeLia.IxtadorCore.Domain.Communication;
using ValbeLia.IxtadorCore.Framework;
using ValbeLia.IxtadorCore.Framework.Constraints;
using ValbeLia.IxtadorCore.Util;

namespace ValbeLia.Instruments.Legacy.Messages
{
	/// <summary>
	/// A field is a value holder that is associated with an encoder.  The encoder
	/// is used to encode and decode the value's value.
	/// </summary>
	public class Field<TValue> : ValueHolder<TValue>, IFullyEncodable
	{
		private readonly IConstraint<TValue> constraint;
		private readonly IEncoder<TValue> encoder;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="encoder">Encoder used to encode and decode the value's value.</param>
		/// <param name="constraint">
		/// Optional constraint that verifies the value's value when it is set.  The
		/// value's value is not changed when a constraint violation occurs.
		/// </param>
		/// <param name="initialValue">Optional initial value of value's value.</param>
		public Field(IEncoder<TValue> encoder, IConstraint<TValue> constraint = null, TValue initialValue = default(TValue))
			: base(ConstraintUtil.Verify(constraint, initialValue))
		{
			this.encoder = encoder.VerifyMandatoryArgument("encoder");
			this.constraint = constraint;
		}

		/// <summary>
		/// This will set the value's value to the given value.  If a constraint
		/// is in effect and verification fails the value's value will not be
		/// changed and a ConstraintViolationException will be thrown.
		/// </summary>
		public override TValue Value
		{
			// A failed check throws before base.Value is assigned, so the old value stays.
			set { base.Value = ConstraintUtil.Verify(constraint, value); }
		}

		/// <summary>
		/// Encodes a Field.
		/// </summary>
		public void Encode(TextWriter textWriter)
		{
			encoder.Encode(textWriter, Value);
		}

		/// <summary>
		/// Decodes a Field.
		/// </summary>
		public void Decode(TextReader textReader)
		{
			// A decoded value goes through the same constraint check, so out-of-range input throws
			// at this point.
			Value = encoder.Decode(textReader);
		}
	}
}
