using System;
using System.Linq.Expressions;
using ValbeLia.IxtadorCore.Framework;
using ValbeLia.IxtadorCore.Framework.Property;
using ValbeLia.IxtadorCore.Util;

namespace ValbeLia.DorbeNex.Domain.Model
{
	/// <summary>
	/// A pair of values (supporting IXTADOR serialization)
	/// </summary>
	public class XyPair : IXyPair, ISerializable
	{
		/// <summary>
		/// Serialization support
		/// </summary>
		public const string Moniker = "XyPair";

		/// <summary>
		/// Serialization support
		/// </summary>
        private const string VersionValue = "1.2";

		/// <summary>
		/// Name of <see cref="X"/> property.
		/// </summary>
		public static readonly string XPropertyName = GetPropertyName(x => x.X);

		/// <summary>
		/// Name of <see cref="Y"/> property.
		/// </summary>
        public static readonly string YPropertyName = GetPropertyName(x => x.Y);

        /// <summary>
        /// Name of <see cref="Phase"/> property.
        /// </summary>
        public static readonly string PhasePropertyName = GetPropertyName(x => x.Phase);

        /// <summary>
        /// Initializes a new instance of the <see cref="XyPair"/> class.
        /// </summary>
        /// <param name="x">The x-value.</param>
        /// <param name="y">The y-value.</param>
        public XyPair(double x, double y)
        {
            // The two-value form stores NaN as the phase, so callers can tell a pair measured
            // without phase from one with a zero phase.
            var initializer = new Initializer
            {
                X = x,
                Y = y,
                Phase = double.NaN,
            };

            this.CtorHelper(new DelegateValueChooser<IXyPair>(initializer));
        }

        /// <summary>
        /// Same as the two-value form, but keeps the measured phase as given.
        /// </summary>
        public XyPair(double x, double y, double phase)
        {
            var initializer = new Initializer
            {
                X = x,
                Y = y,
                Phase = phase,
            };

            this.CtorHelper(new DelegateValueChooser<IXyPair>(initializer));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="XyPair"/> class.
        /// </summary>
        /// <param name="other">The other.</param>
        public XyPair(XyPair other)
        {
            // Copies every property value from another pair; a null source is rejected before any
            // property is created.
            this.CtorHelper(new DelegateValueChooser<IXyPair>(ArgumentUtil.VerifyMandatoryArgument(other, "other")));
        }

		/// <summary>
		/// Initializes a new instance of the <see cref="XyPair"/> class.
		/// </summary>
		/// <param name="objectSource">The object source.</param>
		public XyPair(IObjectSource objectSource)
		{
			// Rebuilds a pair from stored data; all three properties are read back through the
			// deserializer instead of taken from arguments.
			this.CtorHelper(new DeserializerValueChooser<IXyPair>(ArgumentUtil.VerifyMandatoryArgument(objectSource, "objectSource")));
		}

        /// <summary>
        /// Plain holder that lets the value constructors feed the same value chooser as the copy
        /// constructor.
        /// </summary>
        private class Initializer : IXyPair
        {
            public double X
            {
                get;
                set;
            }

            public double Y
            {
                get;
                set;
            }

            public double Phase
            {
                get;
                set;
            }
        }

		/// <summary>
		/// Every constructor ends here, so X, Y and Phase are always created together, in this
		/// order, on a fresh property factory.
		/// </summary>
		private void CtorHelper(IValueChooser<IXyPair> initialValueChooser)
		{
			this.propertyFactory = new PropertyFactory<XyPair>();
			this.propertyFactory.CreateProperty(XPropertyName, out this.xProperty, initialValueChooser.Choose(x => x.X));
			this.propertyFactory.CreateProperty(YPropertyName, out this.yProperty, initialValueChooser.Choose(x => x.Y));
            this.propertyFactory.CreateProperty(PhasePropertyName, out this.phaseProperty, initialValueChooser.Choose(x => x.Phase));
		}

		private PropertyFactory<XyPair> propertyFactory;

		#region Values
		/// <summary>
		/// Gets or sets the x-value.
		/// </summary>
		public double X
		{
			get { return this.xProperty.Value; }
			set { this.xProperty.Value = value; }
		}

        private Property<double> xProperty;

		/// <summary>
		/// Gets or sets the y-value.
		/// </summary>
		public double Y
		{
			get { return this.yProperty.Value; }
			set { this.yProperty.Value = value; }
		}

        private Property<double> yProperty;

        /// <summary>
        /// Gets or sets the phase-value.
        /// </summary>
        public double Phase
        {
            get { return this.phaseProperty.Value; }
            set { this.phaseProperty.Value = value; }
        }

        private Property<double> phaseProperty;
		#endregion

		/// <summary>
		/// Property names come from expressions, so a renamed property keeps its stored name in
		/// step with the code.
		/// </summary>
		private static string GetPropertyName(Expression<Func<XyPair, object>> propertyExpression)
		{
			return TypeUtil.GetPropertyName(propertyExpression);
		}

		#region ISerializable Members

		/// <summary>
		/// A null serializer is ignored rather than rejected; name and version are written after
		/// the property values.
		/// </summary>
		public void Serialize(ISerializer serializer)
		{
			if (serializer == null)
				return;

			this.propertyFactory.Serialize(serializer);
			serializer.Name = Moniker;
			SerializableUtil.WriteVersion(serializer, VersionValue);
		}

		#endregion

		#region Equality Members
		/// <summary>
		/// Two pairs are equal when their property factories compare equal, so equality follows the
		/// stored values rather than identity.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (ReferenceEquals(this, obj))
				return true;

			var other = obj as XyPair;
			return other != null
				&& this.propertyFactory.Equals(other.propertyFactory);
		}

		public override string ToString()
		{
			return this.propertyFactory.ToString();
		}

		public override int GetHashCode()
		{
			return this.propertyFactory.GetHashCode();
		}
		#endregion
	}
}
