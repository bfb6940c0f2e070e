/*
 * Defines an abstract tympanometry test whose ear, probe, originating-device and chart-axis
 * settings are each held as a named Property created through a shared PropertyFactory. All three
 * constructors funnel into CtorHelper, which differs only in the value chooser that supplies
 * initial values: a fresh default, a copy of another instance, or a deserialized object source.
 * After the properties exist, CtorHelper fills in a missing originating device from the instrument
 * description and turns zero-zero axis ranges into NaN. Serialization, equality, hashing and
 * ToString all delegate to the base test first and then to the property factory.
 */
using System;
using System.Linq.Expressions;

using ValbeLia.IxtadorCore.Framework;
using ValbeLia.IxtadorCore.Framework.Property;

using ValbeLia.IxtadorCore.Domain.Model;
using ValbeLia.IxtadorCore.Domain.ModelEntities;
using ValbeLia.IxtadorCore.Util;
using ValbeLia.DorbeNex.Domain.Model;

namespace ValbeLia.DorbeNex.Domain.ModelEntities
{
    public abstract class Tympanometry : Test, ITympanometry
    {
        #region Private Member Variables

        #region Constants
        /// <summary>
        /// Property names are taken from lambda expressions rather than literals, so renaming a
        /// property updates its key; these strings are the keys passed to the factory in
        /// CtorHelper.
        /// </summary>
        public static readonly string EarPropertyName = GetPropertyName( x => x.Ear );
        public static readonly string ProbeSerialNumberPropertyName = GetPropertyName( x => x.ProbeSerialNumber );
        public static readonly string ProbeTonePropertyName = GetPropertyName( x => x.ProbeTone );
        public static readonly string OriginatingDeviceTypeName = GetPropertyName( x => x.OriginatingDevice );
        public static readonly string YAxisMinimumPropertyName = GetPropertyName( x => x.YAxisMinimum );
        public static readonly string YAxisMaximumPropertyName = GetPropertyName( x => x.YAxisMaximum );
        public static readonly string YAxisFirstTickPropertyName = GetPropertyName( x => x.YAxisFirstTick );
        public static readonly string YAxisTickIntervalPropertyName = GetPropertyName( x => x.YAxisTickInterval );
        public static readonly string XAxisMinimumPropertyName = GetPropertyName( x => x.XAxisMinimum );
        public static readonly string XAxisMaximumPropertyName = GetPropertyName( x => x.XAxisMaximum );
        public static readonly string XAxisFirstTickPropertyName = GetPropertyName( x => x.XAxisFirstTick );
        public static readonly string XAxisTickIntervalPropertyName = GetPropertyName( x => x.XAxisTickInterval );
        #endregion

        /// <summary>
        /// Owns every property below; it is what Serialize, Equals, GetHashCode and ToString
        /// consult, so a property not created through it is left out of all four.
        /// </summary>
        private PropertyFactory<Tympanometry> propertyFactory;
        private Property<Ear> earProperty;
        private Property<string> probeSerialNumberProperty;
        private Property<ProbeTone> probeToneProperty;
        private Property<TympanometerTypes> tympanometerTypeProperty;
        private Property<double> yAxisMinimumProperty;
        private Property<double> yAxisMaximumProperty;
        private Property<double> yAxisFirstTickProperty;
        private Property<double> yAxisTickIntervalProperty;
        private Property<double> xAxisMinimumProperty;
        private Property<double> xAxisMaximumProperty;
        private Property<double> xAxisFirstTickProperty;
        private Property<double> xAxisTickIntervalProperty;

        #endregion


        #region Ctors

        /// <summary>
        /// A new test; the value chooser is built without a source, so initial values come from
        /// whatever defaults it supplies.
        /// </summary>
        protected Tympanometry()
        {
            CtorHelper( new DelegateValueChooser<Tympanometry>() );
        }

        /// <summary>
        /// Copy constructor; the other instance is checked as a mandatory argument before its
        /// values are chosen as initial values.
        /// </summary>
        protected Tympanometry( Tympanometry other )
            : base( other )
        {
            CtorHelper( new DelegateValueChooser<Tympanometry>( other.VerifyMandatoryArgument( "other" ) ) );
        }

        /// <summary>
        /// Rebuilds a test from an object source, with initial property values read through the
        /// deserializer-backed chooser.
        /// </summary>
        protected Tympanometry( IObjectSource objectSource )
            : base( objectSource )
        {
            CtorHelper( new DeserializerValueChooser<Tympanometry>( objectSource.VerifyMandatoryArgument( "objectSource" ) ) );
        }

        /// <summary>
        /// Creates all twelve properties, then repairs the device and axis values; the creation
        /// calls must come first because the checks below read the properties they output.
        /// </summary>
        private void CtorHelper( IValueChooser<Tympanometry> initialValueChooser )
        {
            // Property changes raise OnPropertyChangedEvent, so the later assignments in this
            // method also go through that handler.
            propertyFactory = new PropertyFactory<Tympanometry>( OnPropertyChangedEvent );
            propertyFactory.CreateProperty( EarPropertyName, out earProperty, initialValueChooser.Choose( x => x.Ear ) );
            propertyFactory.CreateProperty( ProbeSerialNumberPropertyName, out probeSerialNumberProperty, initialValueChooser.Choose( x => x.ProbeSerialNumber ) );
            propertyFactory.CreateProperty( ProbeTonePropertyName, out probeToneProperty, initialValueChooser.Choose( x => x.ProbeTone ) );
            propertyFactory.CreateProperty( OriginatingDeviceTypeName, out tympanometerTypeProperty, initialValueChooser.Choose( x => x.OriginatingDevice ) );
            propertyFactory.CreateProperty( YAxisMinimumPropertyName, out yAxisMinimumProperty, initialValueChooser.Choose( x => x.YAxisMinimum ) );
            propertyFactory.CreateProperty( YAxisMaximumPropertyName, out yAxisMaximumProperty, initialValueChooser.Choose( x => x.YAxisMaximum ) );
            propertyFactory.CreateProperty( YAxisFirstTickPropertyName, out yAxisFirstTickProperty, initialValueChooser.Choose( x => x.YAxisFirstTick ) );
            propertyFactory.CreateProperty( YAxisTickIntervalPropertyName, out yAxisTickIntervalProperty, initialValueChooser.Choose( x => x.YAxisTickInterval ) );
            propertyFactory.CreateProperty( XAxisMinimumPropertyName, out xAxisMinimumProperty, initialValueChooser.Choose( x => x.XAxisMinimum ) );
            propertyFactory.CreateProperty( XAxisMaximumPropertyName, out xAxisMaximumProperty, initialValueChooser.Choose( x => x.XAxisMaximum ) );
            propertyFactory.CreateProperty( XAxisFirstTickPropertyName, out xAxisFirstTickProperty, initialValueChooser.Choose( x => x.XAxisFirstTick ) );
            propertyFactory.CreateProperty( XAxisTickIntervalPropertyName, out xAxisTickIntervalProperty, initialValueChooser.Choose( x => x.XAxisTickInterval ) );

            if ( OriginatingDevice == null )
            {
                // Gives the chooser a second chance to supply the originating device, this time
                // keyed by an explicit name string.
                tympanometerTypeProperty.Value = initialValueChooser.Choose( x => x.OriginatingDevice )( "OrigninatingDevice" );
            }

            // Falls back on the instrument description when no device was supplied: null or
            // "TympStar" selects TympStar, the other known description selects Ixtador39, and any
            // other text leaves the device unset.
            if ( OriginatingDevice == null )
            {
                if ( InstrumentDescription == null || InstrumentDescription == "TympStar" )
                {
                    OriginatingDevice = TympanometerTypes.TympStar;
                }
                else if ( InstrumentDescription == "IXTADOR 39 Auto Tymp" )
                {
                    OriginatingDevice = TympanometerTypes.Ixtador39;
                }

            }
            #region Ensuring YAxis is set to auto scale if both values equal 0
            // Example: a stored range of 0 to 0 becomes NaN to NaN, while 0 to 5 or 0 to NaN is
            // left as it is.
            if ( yAxisMinimumProperty.Value == 0 && yAxisMaximumProperty.Value == 0 )
            {
                yAxisMinimumProperty.Value = yAxisMaximumProperty.Value = double.NaN;
            }
            #endregion
            #region Ensuring XAxis is set to auto scale if both values equal 0
            if ( xAxisMinimumProperty.Value == 0 && xAxisMaximumProperty.Value == 0 )
            {
                xAxisMinimumProperty.Value = xAxisMaximumProperty.Value = double.NaN;
            }
            #endregion
        }

        #endregion
        #region Accessors

        public ProbeTone ProbeTone
        {
            get { return probeToneProperty.Value; }
            set { probeToneProperty.Value = value; }
        }

        public Ear Ear
        {
            get { return earProperty.Value; }
            set { earProperty.Value = value; }
        }

        public String ProbeSerialNumber
        {
            get { return probeSerialNumberProperty.Value; }
            // The incoming serial number goes through TrimEvenNulls before it is stored, so the
            // getter can return a value different from the one assigned.
            set { probeSerialNumberProperty.Value = value.TrimEvenNulls(); }
        }

        public TympanometerTypes OriginatingDevice
        {
            get { return tympanometerTypeProperty.Value; }
            set { tympanometerTypeProperty.Value = value; }
        }

        public double YAxisMinimum
        {
            get { return yAxisMinimumProperty.Value; }
            set { yAxisMinimumProperty.Value = value; }
        }

        public double YAxisMaximum
        {
            get { return yAxisMaximumProperty.Value; }
            set { yAxisMaximumProperty.Value = value; }
        }
        public double YAxisFirstTick
        {
            get { return yAxisFirstTickProperty.Value; }
            set { yAxisFirstTickProperty.Value = value; }
        }
        public double YAxisTickInterval
        {
            get { return yAxisTickIntervalProperty.Value; }
            set { yAxisTickIntervalProperty.Value = value; }
        }

        public double XAxisMinimum
        {
            get { return xAxisMinimumProperty.Value; }
            set { xAxisMinimumProperty.Value = value; }
        }

        public double XAxisMaximum
        {
            get { return xAxisMaximumProperty.Value; }
            set { xAxisMaximumProperty.Value = value; }
        }

        public double XAxisFirstTick
        {
            get { return xAxisFirstTickProperty.Value; }
            set { xAxisFirstTickProperty.Value = value; }
        }

        public double XAxisTickInterval
        {
            get { return xAxisTickIntervalProperty.Value; }
            set { xAxisTickIntervalProperty.Value = value; }
        }

        /// <summary>
        /// Each concrete test decides what counts as having no data.
        /// </summary>
        public abstract bool IsEmpty { get; }
        #endregion

        /// <summary>
        /// The lambda returns object, so value-typed properties such as the doubles and enums are
        /// wrapped in a conversion node inside the expression that GetPropertyName receives.
        /// </summary>
        private static string GetPropertyName( Expression<Func<Tympanometry, object>> propertyExpression )
        {
            return propertyExpression.GetPropertyName();
        }
        #region Implementation of ISerializable

        /// <summary>
        /// A null serializer is ignored silently, and nothing is written, not even the base test's
        /// state; otherwise the base fields are written before the factory's properties.
        /// </summary>
        public override void Serialize( ISerializer serializer )
        {
            if ( serializer == null )
            {
                return;
            }
            base.Serialize( serializer );
            propertyFactory.Serialize( serializer );
        }

        #endregion
        #region Equals, HashCode, ToString

        /// <summary>
        /// Reference identity short-circuits; otherwise both objects must be tympanometries that
        /// are equal in the base test and in every factory-held property, axis settings included.
        /// </summary>
        public override bool Equals( object obj )
        {
            if ( this == obj )
            {
                return true;
            }
            var other = obj as Tympanometry;
            return (other != null) && base.Equals( obj ) && propertyFactory.Equals( other.propertyFactory );
        }

        public override string ToString()
        {
            return base.ToString().CommaSeparate( propertyFactory.ToString() );
        }

        public override int GetHashCode()
        {
            // Combines the same two parts that Equals compares, so equal instances produce equal
            // hash codes.
            return new object[] { base.GetHashCode(), propertyFactory.GetHashCode() }.CalculateHashCode();
        }
        #endregion

        #region Implementation of IKind

        /// <summary>
        /// Unlike Equals, kind compares only the ear and probe tone, so two tests of the same ear
        /// and tone match even when their device, serial number or axes differ.
        /// </summary>
        public override bool IsSameKind( IKind other )
        {
            var otherTympanometry = other as Tympanometry;
            return (otherTympanometry != null) && earProperty.Equals( otherTympanometry.earProperty ) && otherTympanometry.probeToneProperty.Equals( probeToneProperty );
        }

        #endregion

        /// <summary>
        /// A null scale leaves the range untouched, and only minimum and maximum are copied; the
        /// first tick and tick interval keep their current values.
        /// </summary>
        public void SetYAxisScaleRange( YAxisScale yAxisScale )
        {
            if ( yAxisScale != null )
            {
                yAxisMinimumProperty.Value = yAxisScale.MinimumValue;
                yAxisMaximumProperty.Value = yAxisScale.MaximumValue;
            }
        }

        /// <summary>
        /// Same rule as the Y axis: null is ignored and tick settings are not changed; a range of 0
        /// to 0 set here is stored as zeros and not turned into NaN.
        /// </summary>
        public void SetXAxisScaleRange( ScaleRange xAxisScale )
        {
            if ( xAxisScale != null )
            {
                xAxisMinimumProperty.Value = xAxisScale.Minimum;
                xAxisMaximumProperty.Value = xAxisScale.Maximum;
            }
        }
    }
}
