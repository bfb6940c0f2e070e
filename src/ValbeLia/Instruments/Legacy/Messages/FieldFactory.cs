/*
 * Builds typed Field objects for a fixed-width text message and keeps them in a list in creation
 * order. Each Create overload picks an encoder, derives or combines a constraint, stores the new
 * field in the caller's variable through the ref parameter and appends it to the list. Encode and
 * Decode walk that list front to back, so the order of Create calls is the order of fields in the
 * text. The static helpers turn a character width into default bounds, keeping one character for a
 * minus sign, and test each bound against the width with CalculateFieldSize.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using ValbeLia.IxtadorCore.Domain.Communication;
using ValbeLia.IxtadorCore.Domain.Model;
using ValbeLia.IxtadorCore.Framework;
using ValbeLia.IxtadorCore.Framework.Constraints;
using ValbeLia.IxtadorCore.Util;
using ValbeLia.Instruments.Legacy.Messages.Encoders;

namespace ValbeLia.Instruments.Legacy.Messages
{
	/// <summary>
	/// This class provides convenience methods for intializing common value holders
	/// and fields of value types.
	/// </summary>
	public class FieldFactory
	{
		private readonly IEncoderFactory encoderFactory;
		/// <summary>
		/// Every field in creation order; this order drives Encode, Decode, Equals and ToString.
		/// </summary>
		private readonly List<IFullyEncodable> fields = new List<IFullyEncodable>();

		public FieldFactory(IEncoderFactory encoderFactory)
		{
			this.encoderFactory = encoderFactory.VerifyMandatoryArgument("encoderFactory");
		}

		/// <summary>
		/// Lets derived classes register an encodable built elsewhere; null is ignored. The Create
		/// overloads append to the list directly instead.
		/// </summary>
		protected void Add(IFullyEncodable field)
		{
			if (field == null)
			{
				return;
			}
			fields.Add(field);
		}

		/// <summary>
		/// The count is a function called on each Decode, so it can read a field decoded earlier in
		/// the same pass, since fields decode in list order. Encode writes every item in the list
		/// whatever the count.
		/// </summary>
		public void Create<TValue>(ref Field<List<TValue>> field, Func<int> expectedCount, Func<TextReader, TValue> constructor) where TValue : IEncodable
		{
			field = new Field<List<TValue>>(new ListEncoder<TValue>(expectedCount, constructor), initialValue: new List<TValue>());
			fields.Add(field);
		}

		/// <summary>
		/// The fixed count is captured in a closure; the field starts with an empty list.
		/// </summary>
		public void Create<TValue>(ref Field<List<TValue>> field, int expectedCount, Func<TextReader, TValue> constructor) where TValue : IEncodable
		{
			field = new Field<List<TValue>>(new ListEncoder<TValue>(() => expectedCount, constructor), initialValue: new List<TValue>());
			fields.Add(field);
		}

		/// <summary>
		/// The encoder is looked up by type from the encoder factory; isMandatory adds a not-null
		/// constraint.
		/// </summary>
		public void Create<TValue>(ref Field<TValue> field, bool isMandatory = false, TValue initialValue = null)
			where TValue : class
		{
			var encoder = encoderFactory.CreateEncoder<TValue>();
			IConstraint<TValue> constraint = isMandatory ? new NotNullConstraint<TValue>() : null;
			field = new Field<TValue>(encoder, constraint, initialValue);
			fields.Add(field);
		}

		public void Create<TValue>(ref Field<TValue> field, IConstraint<TValue> constraint, TValue initialValue = null) where TValue : class
		{
			var encoder = encoderFactory.CreateEncoder<TValue>();
			field = new Field<TValue>(encoder, constraint, initialValue);
			fields.Add(field);
		}

		/// <summary>
		/// The width must be at least 1; the maximum-length constraint is always applied, and a
		/// caller constraint is combined with it rather than replacing it.
		/// </summary>
		public void Create(ref Field<string> field, int fieldSize, string initialValue = null, IConstraint<string> constraint = null)
		{
			if (fieldSize < 1)
			{
				throw new Exception(String.Format("field size must be greater than zero; field size = {0}", fieldSize));
			}
			var constraintForSize = (IConstraint<string>)new MaximumLengthConstraint(fieldSize);
			if (constraint != null)
			{
				constraintForSize = new Constraint<string>(constraintForSize, constraint);
			}
			field = new Field<string>(new StringEncoder(fieldSize), constraintForSize, initialValue);
			fields.Add(field);
		}

		/// <summary>
		/// A call passing only the field resolves to this overload, since C# prefers a candidate
		/// that needs no omitted optional arguments.
		/// </summary>
		public void Create(ref Field<char> field)
		{
			var encoder = new CharEncoder();
			field = new Field<char>(encoder);
			fields.Add(field);
		}

		public void Create(ref Field<char> field, IConstraint<char> constraint = null, char initialValue = default(Char))
		{
			var encoder = new CharEncoder();
			field = new Field<char>(encoder, constraint, initialValue);
			fields.Add(field);
		}

		public void Create<TValue>(ref Field<TValue> field, IEncoder<TValue> encoder)
		{
			field = new Field<TValue>(encoder);
			fields.Add(field);
		}

		public void Create<TValue>(ref Field<TValue> field, IEncoder<TValue> encoder, IConstraint<TValue> constraint, TValue initialValue = default(TValue))
		{
			field = new Field<TValue>(encoder, constraint, initialValue);
			fields.Add(field);
		}

		/// <summary>
		/// Null stays allowed: the width-based int constraint is wrapped so null values skip it,
		/// and the field starts as null.
		/// </summary>
		public void Create(ref Field<int?> field, int fieldSize, int minimumValue = Int32.MinValue, int maximumValue = Int32.MaxValue)
		{
			var constraint = CreateIntConstraint(fieldSize, minimumValue: minimumValue, maximumValue: maximumValue);
			field = new Field<int?>(new NullableIntEncoder(fieldSize), constraint != null ? new NullableIntConstraint(constraint) : null);
			fields.Add(field);
		}

		public void Create(ref Field<double?> field, int fieldSize, double minimumValue = Double.MinValue, double maximumValue = Double.MaxValue, double scale = 1)
		{
			var constraint = CreateDoubleConstraint(fieldSize, minimumValue: minimumValue, maximumValue: maximumValue, scale: scale);
			field = new Field<double?>(new NullableDoubleEncoder(fieldSize, scale), constraint != null ? new NullableDoubleConstraint(constraint) : null);
			fields.Add(field);
		}

		/// <summary>
		/// Double.MinValue as initialValue means none was given; the start value then becomes the
		/// larger of minimumValue and the smallest width-based value times scale, e.g. width 3 and
		/// scale 0.1 with default bounds give Math.Max(Double.MinValue, -99 * 0.1) = -9.9.
		/// </summary>
		public void Create(ref Field<double> field, int fieldSize, double minimumValue = Double.MinValue, double maximumValue = Double.MaxValue, double scale = 1, double initialValue = Double.MinValue)
		{
			field = new Field<double>
				(
				encoder: new DoubleEncoder(fieldSize, scale),
				constraint: CreateDoubleConstraint(fieldSize, minimumValue: minimumValue, maximumValue: maximumValue, scale: scale),
				initialValue: initialValue == Double.MinValue ? Math.Max(minimumValue, CalculateMinimumPossibleValue(fieldSize) * scale) : initialValue
				);
			fields.Add(field);
		}

		/// <summary>
		/// Same default start rule without a scale; width 4 with default bounds starts at -999.
		/// </summary>
		public void Create(ref Field<int> field, int fieldSize, int minimumValue = Int32.MinValue, int maximumValue = Int32.MaxValue, int initialValue = Int32.MinValue)
		{
			field = new Field<int>
				(
				encoder: new IntEncoder(fieldSize),
				constraint: CreateIntConstraint(fieldSize, minimumValue: minimumValue, maximumValue: maximumValue),
				initialValue: initialValue == Int32.MinValue ? Math.Max(minimumValue, CalculateMinimumPossibleValue(fieldSize)) : initialValue
				);
			fields.Add(field);
		}

		/// <summary>
		/// The width comes from encoder.NumberOfCharacters, so the encoder must report a fixed
		/// width.
		/// </summary>
		public void Create(ref Field<int> field, IEncoder<int> encoder, int minimumValue = Int32.MinValue, int maximumValue = Int32.MaxValue, int initialValue = Int32.MinValue)
		{
			var fieldSize = encoder.NumberOfCharacters;
			field = new Field<int>
				(
				encoder: encoder,
				constraint: CreateIntConstraint(fieldSize, minimumValue: minimumValue, maximumValue: maximumValue),
				initialValue: initialValue == Int32.MinValue ? Math.Max(minimumValue, CalculateMinimumPossibleValue(fieldSize)) : initialValue
				);
			fields.Add(field);
		}

		/// <summary>
		/// Bounds are used as given, with no width derivation and no minimum-below-maximum check,
		/// and initialValue is passed through unchanged.
		/// </summary>
		public void Create(ref Field<double> field, IEncoder<double> encoder, double minimumValue = Double.MinValue, double maximumValue = Double.MaxValue, double initialValue = Double.MinValue)
		{
			var constraint = new Constraint<double>
				(
				new MaximumConstraint<double>(maximumValue),
				new MinimumConstraint<double>(minimumValue)
				);
			field = new Field<double>(encoder, constraint, initialValue);
			fields.Add(field);
		}

		/// <summary>
		/// Bounds equal to Double.MinValue or Double.MaxValue are replaced by the width limits
		/// times scale; each bound is then divided by scale and checked with CalculateFieldSize
		/// plus one for a minus sign. With width 3 and scale 1 the defaults become -99 and 999.
		/// </summary>
		public static IConstraint<double> CreateDoubleConstraint(int fieldSize, double minimumValue = Double.MinValue, double maximumValue = Double.MaxValue, double scale = 1)
		{
			if (fieldSize < 1)
			{
				throw new Exception(String.Format("field size must be greater than zero; field size = {0}", fieldSize));
			}
			// This runs before defaults are filled in, so it compares only the caller's values or
			// the sentinels.
			if (minimumValue >= maximumValue)
			{
				throw new Exception(String.Format("minimum value must be less than maximum value; minimum value = {0}, maximum value = {1}", minimumValue, maximumValue));
			}
			List<IConstraint<double>> constraints = null;
			if (minimumValue == Double.MinValue)
			{
				minimumValue = CalculateMinimumPossibleValue(fieldSize) * scale;
			}
			if (minimumValue != Double.MinValue)
			{
				// Example: a minimum of -99 gives CalculateFieldSize(-99) = 1, plus 1 for the
				// sign, 2, which fits width 3.
				var calculatedFieldSize = CalculateFieldSize((Int32)(minimumValue / scale)) + (minimumValue < 0 ? 1 : 0);
				if (calculatedFieldSize > fieldSize)
				{
					throw new Exception(String.Format("minimum value is too large for field size; minimum value = {0} field size limits the value to {1} digits (one less if negative)", minimumValue, fieldSize));
				}
				constraints = new List<IConstraint<double>>();
				constraints.Add(new MinimumConstraint<double>(minimumValue));
			}
			if (maximumValue == Double.MaxValue)
			{
				maximumValue = CalculateMaximumPossibleValue(fieldSize) * scale;
			}
			if (maximumValue != Double.MaxValue)
			{
				var calculatedFieldSize = CalculateFieldSize((Int32)(maximumValue / scale)) + (maximumValue < 0 ? 1 : 0);
				if (calculatedFieldSize > fieldSize)
				{
					throw new Exception(String.Format("maximum value is too large for field size; maximum value = {0} field size limits the value to {1} digits (one less if negative)", maximumValue, fieldSize));
				}
				if (constraints == null)
				{
					constraints = new List<IConstraint<double>>();
				}
				constraints.Add(new MaximumConstraint<double>(maximumValue));
			}
			if (constraints != null)
			{
				// Minimum and maximum are combined into one constraint; null is returned when
				// neither bound is kept.
				return new Constraint<double>(constraints);
			}
			return null;
		}

		/// <summary>
		/// Integer form of the same rule. Because the width helpers fall back to the Int32 limits
		/// on overflow, default bounds keep no maximum from width 10 upward and no minimum from
		/// width 11 upward, and a null result leaves the field unconstrained.
		/// </summary>
		static IConstraint<int> CreateIntConstraint(int fieldSize, int minimumValue = Int32.MinValue, int maximumValue = Int32.MaxValue)
		{
			if (fieldSize < 1)
			{
				throw new Exception(String.Format("field size must be greater than zero; field size = {0}", fieldSize));
			}
			if (minimumValue >= maximumValue)
			{
				throw new Exception(String.Format("minimum value must be less than maximum value; minimum value = {0}, maximum value = {1}", minimumValue, maximumValue));
			}
			List<IConstraint<int>> constraints = null;
			if (minimumValue == Int32.MinValue)
			{
				minimumValue = CalculateMinimumPossibleValue(fieldSize);
			}
			if (minimumValue != Int32.MinValue)
			{
				var calculatedFieldSize = CalculateFieldSize(minimumValue) + (minimumValue < 0 ? 1 : 0);
				if (calculatedFieldSize > fieldSize)
				{
					throw new Exception(String.Format("minimum value is too large for field size; minimum value = {0} field size limits the value to {1} digits (one less if negative)", minimumValue, fieldSize));
				}
				constraints = new List<IConstraint<int>>();
				constraints.Add(new MinimumConstraint<int>(minimumValue));
			}
			if (maximumValue == Int32.MaxValue)
			{
				maximumValue = CalculateMaximumPossibleValue(fieldSize);
			}
			if (maximumValue != Int32.MaxValue)
			{
				var calculatedFieldSize = CalculateFieldSize(maximumValue) + (maximumValue < 0 ? 1 : 0);
				if (calculatedFieldSize > fieldSize)
				{
					throw new Exception(String.Format("maximum value is too large for field size; maximum value = {0} field size limits the value to {1} digits (one less if negative)", maximumValue, fieldSize));
				}
				if (constraints == null)
				{
					constraints = new List<IConstraint<int>>();
				}
				constraints.Add(new MaximumConstraint<int>(maximumValue));
			}
			if (constraints != null)
			{
				return new Constraint<int>(constraints);
			}
			return null;
		}

		/// <summary>
		/// Returns floor(log10(|value|)), one less than the digit count: 999 gives 2, 1000 gives 3,
		/// and 0 gives 0.
		/// </summary>
		static int CalculateFieldSize(int value)
		{
			return value == 0 ? 0 : (int)Math.Log10(Math.Abs(value));
		}

		/// <summary>
		/// Smallest value that fits with one character kept for the sign: width 3 gives 10^3 - 1 =
		/// 999, then -999 / 10 truncated to -99; width 1 gives 0. A result outside Int32 makes
		/// Convert.ToInt32 throw OverflowException.
		/// </summary>
		static int CalculateMinimumPossibleValue(int fieldSize)
		{
			try
			{
				var power = Math.Pow(10, fieldSize) - 1;
				return Convert.ToInt32(Math.Truncate(-power / 10));
			}
			catch (OverflowException)
			{
				// fieldSize too large.
				return Int32.MinValue;
			}
		}

		/// <summary>
		/// All nines of the given width; from width 10 upward the result no longer fits Int32, so
		/// Int32.MaxValue is returned.
		/// </summary>
		private static int CalculateMaximumPossibleValue(int fieldSize)
		{
			try
			{
				// For a width of three this returns 999.
				var power = Math.Pow(10, fieldSize) - 1;
				return Convert.ToInt32(Math.Truncate(power));
			}
			catch (OverflowException)
			{
				// fieldSize too large.
				return Int32.MaxValue;
			}
		}

		/// <summary>
		/// Fields are written back to back with nothing between them, so the text layout is the
		/// creation order.
		/// </summary>
		public virtual void Encode(TextWriter textWriter)
		{
			fields.ForEach(field => field.Encode(textWriter));
		}

		/// <summary>
		/// Fields read in the same order from one reader; an exception from any field stops the
		/// pass and later fields keep their old values.
		/// </summary>
		public virtual void Decode(TextReader textReader)
		{
			fields.ForEach(field => field.Decode(textReader));
		}

		/// <summary>
		/// Two factories are equal when they hold the same number of fields and each pair compares
		/// equal in order.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (this == obj)
			{
				return true;
			}
			var that = obj as FieldFactory;
			if (that == null)
			{
				return false;
			}
			var isEqual = true;
			var thisEnumerator = fields.GetEnumerator();
			var thatEnumerator = that.fields.GetEnumerator();
			// Both enumerators are advanced together, and the field counts must match as well.
			while (isEqual && thisEnumerator.MoveNext())
			{
				isEqual = thatEnumerator.MoveNext() && thisEnumerator.Current.Equals(thatEnumerator.Current);
			}
			return isEqual && !thatEnumerator.MoveNext();
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>
		/// Joins each field's ToString with ", "; with no fields the result is an empty string.
		/// </summary>
		public override string ToString()
		{
			var builder = new StringBuilder();
			using (var enumerator = fields.GetEnumerator())
			{
				// hasCurrent is updated inside the body, so the separator is written only when
				// another field follows.
				for (var hasCurrent = enumerator.MoveNext(); hasCurrent; )
				{
					builder.Append(enumerator.Current);
					if ((hasCurrent = enumerator.MoveNext())) { builder.Append(", "); }
				}
			}
			return builder.ToString();
		}

		class NullableIntConstraint : IConstraint<int?>
		{
			private readonly IConstraint<int> constraint;

			public NullableIntConstraint(IConstraint<int> constraint)
			{
				this.constraint = constraint;
			}

			/// <summary>
			/// A null value or a missing inner constraint skips verification and returns null;
			/// otherwise the unwrapped value is checked.
			/// </summary>
			public IEnumerable<Violation> Verify(int? value)
			{
				return constraint == null || value == null ? null : constraint.Verify(value.Value);
			}
		}

		class NullableDoubleConstraint : IConstraint<double?>
		{
			private readonly IConstraint<double> constraint;

			public NullableDoubleConstraint(IConstraint<double> constraint)
			{
				this.constraint = constraint;
			}

			/// <summary>
			/// Same wrapping for nullable doubles.
			/// </summary>
			public IEnumerable<Violation> Verify(double? value)
			{
				return constraint == null || value == null ? null : constraint.Verify(value.Value);
			}
		}
	}
}
