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
    /// Holds one latency measurement with its stimulus reference, percent-of-max text and x
    /// position. It can be saved and compared by value.
    /// </summary>
    public class LatencyResult : ISerializable
    {
        /// <summary>
        ///   Moniker of this class. This might be used for example to distinguish different serialized data during
        ///   runtime.
        /// </summary>
        public const string Moniker = "LatencyResult";

        #region Fields

        #region Version

        private const string VersionValue = "1.0";

        #endregion

        #region Label property

        ///<summary>
        ///    Name of the <see cref="Label"/> property
        ///</summary>
        private static readonly string LabelPropertyName =
            TypeUtil.GetPropertyName((LatencyResult x) => x.Label);

        /// <summary>
        /// The key field for the Label property
        /// </summary>
        private Property<LatencyLabel> labelProperty;

        /// <summary>
        /// Gets or sets the value of the Label property.
        /// </summary>
        /// <value>The Label.</value>
        public LatencyLabel Label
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
            TypeUtil.GetPropertyName((LatencyResult x) => x.Time);

        /// <summary>
        /// The key field for the Time property
        /// </summary>
        private Property<int?> timeProperty;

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
            TypeUtil.GetPropertyName((LatencyResult x) => x.TimeFrom);

        /// <summary>
        /// The key field for the TimeFrom property
        /// </summary>
        private Property<StimulusEvent> timeFromProperty;

        /// <summary>
        /// Gets or sets the value of the TimeFrom property.
        /// </summary>
        /// <value>The TimeFrom.</value>
        public StimulusEvent TimeFrom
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

        #region PercentOfMax property

        ///<summary>
        ///    Name of the <see cref="PercentOfMax"/> property
        ///</summary>
        private static readonly string PercentOfMaxPropertyName =
            TypeUtil.GetPropertyName((LatencyResult x) => x.PercentOfMax);

        /// <summary>
        /// The key field for the PercentOfMax property
        /// </summary>
        private Property<string> percentOfMaxProperty;

        /// <summary>
        /// Gets or sets the value of the PercentOfMax property.
        /// </summary>
        /// <value>The PercentOfMax.</value>
        public string PercentOfMax
        {
            get
            {
                return percentOfMaxProperty.Value;
            }
            set
            {
                percentOfMaxProperty.Value = value;
            }
        }

        #endregion PercentOfMax property

        #region XValue property

        ///<summary>
        ///    Name of the <see cref="XValue"/> property
        ///</summary>
        private static readonly string XValuePropertyName =
            TypeUtil.GetPropertyName((LatencyResult x) => x.XValue);

        /// <summary>
        /// The key field for the XValue property
        /// </summary>
        private Property<int?> xValueProperty;

        /// <summary>
        /// Gets or sets the value of the XValue property.
        /// </summary>
        /// <value>The XValue.</value>
        public int? XValue
        {
            get
            {
                return xValueProperty.Value;
            }
            set
            {
                xValueProperty.Value = value;
            }
        }
        #endregion XValue property

        #region isValid property

        ///<summary>
        ///    Name of the <see cref="IsValid"/> property
        ///</summary>
        private static readonly string IsValidPropertyName =
            TypeUtil.GetPropertyName((LatencyResult x) => x.IsValid);

        /// <summary>
        /// The key field for the isValid property
        /// </summary>
        private Property<bool> isValidProperty;

        /// <summary>
        /// Gets or sets the value of the isValid property.
        /// </summary>
        /// <value>The isValid.</value>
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


        #endregion isValid property

        /// <summary>
        /// Used to create, handle, (de)serialize properties
        /// </summary>
        private PropertyFactory<LatencyResult> propertyFactory;
        #endregion

        #region Constructors


        /// <summary>
        /// Initializes a new instance without a time or x value
        /// </summary>
        /// <param name="label"></param>
        /// <param name="timeFrom"></param>
        /// <param name="percentOfMax"></param>
        public LatencyResult(LatencyLabel label, StimulusEvent timeFrom, string percentOfMax)
            : this(label, null, timeFrom, percentOfMax, null)
        {
        }
        /// <summary>
        /// IsValid is derived only from the time: any value, including 0, is valid, and null is
        /// not. Setting Time later does not update IsValid, so callers have to keep the two
        /// consistent.
        /// </summary>
        public LatencyResult(LatencyLabel label, int? time, StimulusEvent timeFrom, string percentOfMax, int? xVal)
        {
            propertyFactory = new PropertyFactory<LatencyResult>();
            // This differs from CalculatedLatencyResult, where a null time counts as valid. Check
            // which rule applies before sharing code between the two types.
            propertyFactory.CreateProperty(IsValidPropertyName, out isValidProperty, time.HasValue);
            propertyFactory.CreateProperty(LabelPropertyName, out labelProperty, label);
            propertyFactory.CreateProperty(TimePropertyName, out timeProperty, time);
            
            propertyFactory.CreateProperty(TimeFromPropertyName, out timeFromProperty, timeFrom);
            propertyFactory.CreateProperty(XValuePropertyName, out xValueProperty, xVal);
            // Properties are created in a fixed order, and each is registered with the factory
            // that serializes and compares them. Any new property must be created here to take
            // part.
            propertyFactory.CreateProperty(PercentOfMaxPropertyName, out percentOfMaxProperty, percentOfMax);
        }

        /// <summary>
        /// Reads a saved result back, each property under its name and in the order above.
        /// </summary>
        /// <param name="objectSource">The serialized result.</param>
        public LatencyResult(IObjectSource objectSource)
        {
            var initialValueChooser = new DeserializerValueChooser<LatencyResult>(ArgumentUtil.VerifyMandatoryArgument(objectSource, "objectSource"));
            propertyFactory = new PropertyFactory<LatencyResult>();
            propertyFactory.CreateProperty(IsValidPropertyName, out isValidProperty, initialValueChooser.Choose(x => x.IsValid));
            propertyFactory.CreateProperty(LabelPropertyName, out labelProperty, initialValueChooser.Choose(x => x.Label));
            propertyFactory.CreateProperty(TimePropertyName, out timeProperty, initialValueChooser.Choose(x => x.Time));
            propertyFactory.CreateProperty(TimeFromPropertyName, out timeFromProperty, initialValueChooser.Choose(x => x.TimeFrom));
            propertyFactory.CreateProperty(XValuePropertyName, out xValueProperty, initialValueChooser.Choose(x => x.XValue));
            propertyFactory.CreateProperty(PercentOfMaxPropertyName, out percentOfMaxProperty, initialValueChooser.Choose(x => x.PercentOfMax));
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

            // The properties are written first, then the moniker and version, in this order.
            propertyFactory.Serialize(serializer);

            serializer.Name = Moniker;
            SerializableUtil.WriteVersion(serializer, VersionValue);
        }

        #endregion

        #region Equals
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            // Only another LatencyResult can be equal, and then only when every factory property
            // matches.
            var other = obj as LatencyResult;
            return other != null
                   && propertyFactory.Equals(other.propertyFactory);
        }

        public override string ToString()
        {
            return propertyFactory.ToString();
        }

        public override int GetHashCode()
        {
            // This uses the same state as Equals, so equal results give equal hashes. The hash
            // changes when a property is set.
            return propertyFactory.GetHashCode();
        }
        #endregion Equals
    }
}
