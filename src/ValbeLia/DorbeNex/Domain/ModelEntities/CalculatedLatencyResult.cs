namespace ValbeLia.DorbeNex.Domain.ModelEntities
{
    using ValbeLia.IxtadorCore.Framework;
    using ValbeLia.IxtadorCore.Framework.Property;
    using ValbeLia.IxtadorCore.Util;
    using ValbeLia.DorbeNex.Source.ValbeLia.DorbeNex.Domain.Model;
    using System;
    using System.Linq.Expressions;

    using ArgumentUtil = ValbeLia.IxtadorCore.Util.ArgumentUtil;

    /// <summary>
    /// Holds one calculated latency result. It can be saved through ISerializable, and equality
    /// compares property values rather than references.
    /// </summary>
    public class CalculatedLatencyResult : ISerializable
    {
        /// <summary>
        ///   Moniker of this class. This might be used for example to distinguish different serialized data during
        ///   runtime.
        /// </summary>
        public const string Moniker = "CalculatedLatencyResult";

        #region Fields

        #region Version

        private const string VersionValue = "1.0";

        #endregion

        /// <summary>
        /// Used to create, handle, (de)serialize properties
        /// </summary>
        private readonly PropertyFactory<CalculatedLatencyResult> propertyFactory;
        #endregion

        #region properties

        #region IsValid property

        ///<summary>
        ///    Name of the <see cref="IsValid"/> property
        ///</summary>
        private static readonly string IsValidPropertyName =
            TypeUtil.GetPropertyName((CalculatedLatencyResult x) => x.IsValid);

        /// <summary>
        /// The key field for the IsValid property
        /// </summary>
        private readonly Property<bool> isValidProperty;

        /// <summary>
        /// Gets or sets the value of the IsValid property.
        /// </summary>
        /// <value>The IsValid.</value>
        public bool IsValid
        {
            get
            {
                return isValidProperty.Value;
            }
            set
            {
                isValidProperty.Value = value;
            }
        }
        #endregion IsValid property

        #region Label property

        ///<summary>
        ///    Name of the <see cref="Label"/> property
        ///</summary>
        private static readonly string LabelPropertyName =
            TypeUtil.GetPropertyName((CalculatedLatencyResult x) => x.Label);

        /// <summary>
        /// The key field for the Label property
        /// </summary>
        private readonly Property<LatencyLabel> labelProperty;

        /// <summary>
        /// Gets or sets the value of the Label property.
        /// </summary>
        /// <value>The Label.</value>
        public Source.ValbeLia.DorbeNex.Domain.Model.LatencyLabel Label
        {
            get
            {
                return labelProperty.Value;
            }
            set
            {
                labelProperty.Value = value;
            }
        }

        #endregion Label property

        #region Time property

        ///<summary>
        ///    Name of the <see cref="Time"/> property
        ///</summary>
        private static readonly string TimePropertyName =
            TypeUtil.GetPropertyName((CalculatedLatencyResult x) => x.Time);

        /// <summary>
        /// The key field for the Time property
        /// </summary>
        private readonly Property<int?> timeProperty;

        /// <summary>
        /// Gets or sets the value of the Time property.
        /// </summary>
        /// <value>The Time.</value>
        public int? Time
        {
            get
            {
                return timeProperty.Value;
            }
            set
            {
                timeProperty.Value = value;
            }
        }

        #endregion Time property

        #region TimeFrom property

        ///<summary>
        ///    Name of the <see cref="TimeFrom"/> property
        ///</summary>
        private static readonly string TimeFromPropertyName =
            TypeUtil.GetPropertyName((CalculatedLatencyResult x) => x.TimeFrom);

        /// <summary>
        /// The key field for the TimeFrom property
        /// </summary>
        private readonly Property<string> timeFromProperty;

        /// <summary>
        /// Gets or sets the value of the TimeFrom property.
        /// </summary>
        /// <value>The TimeFrom.</value>
        public string TimeFrom
        {
            get
            {
                return timeFromProperty.Value;
            }
            set
            {
                timeFromProperty.Value = value;
            }
        }
        #endregion TimeFrom property

        #endregion properties



        #region Constructors

        /// <summary>
        /// Initializes a new instance without a time
        /// </summary>
        /// <param name="label"></param>
        public CalculatedLatencyResult(LatencyLabel label)
            : this(label, null, "-")
        {
        }
        /// <summary>
        /// Creates the properties through the factory, which then owns them. The same factory later
        /// serializes, compares and hashes them, so every field that should take part must be
        /// created here.
        /// </summary>
        public CalculatedLatencyResult(LatencyLabel label, int? time, string timeFrom)
        {
            // A new factory per instance, so property state is never shared between results.
            propertyFactory = new PropertyFactory<CalculatedLatencyResult>();

            // IsValid is false only when time equals int.MinValue. A null time gives true, because
            // a lifted comparison of null with int.MinValue is "not equal". A null time is
            // therefore a valid result with no value, not an invalid one.
            propertyFactory.CreateProperty(IsValidPropertyName, out isValidProperty, time != int.MinValue || time == null);
            propertyFactory.CreateProperty(LabelPropertyName, out labelProperty, label);
            propertyFactory.CreateProperty(TimePropertyName, out timeProperty, time);
            propertyFactory.CreateProperty(TimeFromPropertyName, out timeFromProperty, timeFrom);
        }

        /// <summary>
        /// Reads a saved result back, each property under its name and in the order above.
        /// </summary>
        /// <param name="objectSource">The serialized result.</param>
        public CalculatedLatencyResult(IObjectSource objectSource)
        {
            var initialValueChooser = new DeserializerValueChooser<CalculatedLatencyResult>(ArgumentUtil.VerifyMandatoryArgument(objectSource, "objectSource"));
            propertyFactory = new PropertyFactory<CalculatedLatencyResult>();
            propertyFactory.CreateProperty(IsValidPropertyName, out isValidProperty, initialValueChooser.Choose(x => x.IsValid));
            propertyFactory.CreateProperty(LabelPropertyName, out labelProperty, initialValueChooser.Choose(x => x.Label));
            propertyFactory.CreateProperty(TimePropertyName, out timeProperty, initialValueChooser.Choose(x => x.Time));
            propertyFactory.CreateProperty(TimeFromPropertyName, out timeFromProperty, initialValueChooser.Choose(x => x.TimeFrom));
        }
        #endregion Constructors

        #region ISerializable Members

        /// <summary>
        /// Account for the serialized information they supply.
        /// </summary>
        /// <param name="serializer">The serializer.</param>
        public void Serialize(ISerializer serializer)
        {
            // A null serializer is ignored, and nothing is written.
            if (serializer == null)
            {
                return;
            }

            // The property values are written before the name and version are set.
            propertyFactory.Serialize(serializer);

            serializer.Name = Moniker;
            SerializableUtil.WriteVersion(serializer, VersionValue);
        }

        #endregion

        #region Equals
        public override string ToString()
        {
            return propertyFactory.ToString();
        }

        public override int GetHashCode()
        {
            // The hash is taken from the same factory used by Equals, which keeps equal instances
            // hashing alike.
            return propertyFactory.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            // Equality needs the same runtime type and equal property values in the factory.
            var other = obj as CalculatedLatencyResult;
            return other != null
                   && propertyFactory.Equals(other.propertyFactory);
        }
        #endregion Equals
    }
}
