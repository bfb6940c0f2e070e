/*
 * Stores one tympanometry peak (admittance status, pressure, impedance and phase) in Property
 * objects made by a PropertyFactory. Serialization, equality, hashing and text are all delegated
 * to that factory. All three constructors funnel into CtorHelper and differ only in the
 * IValueChooser that supplies starting values: explicit arguments, another ITympanometryPeak, or a
 * deserializing object source.
 */
using System;
using System.Linq.Expressions;
using ValbeLia.IxtadorCore.Framework;
using ValbeLia.IxtadorCore.Framework.Property;
using ValbeLia.IxtadorCore.Util;
using ValbeLia.DorbeNex.Domain.Model;

namespace ValbeLia.DorbeNex.Domain.ModelEntities
{
    public class TympanometryPeak : ISerializable, ITympanometryPeak
    {
        #region Properties

        /// <summary>
        /// The static name strings are built before any constructor runs, so CtorHelper can key
        /// each Property by them.
        /// </summary>
        public static readonly string AdmittancePropertyName = GetPropertyName(x => x.Admittance);
        private Property<AdmittanceStatus> admittanceProperty;
        public AdmittanceStatus Admittance
        {
            get { return admittanceProperty.Value; }
            set { admittanceProperty.Value = value; }
        }
        
        public static readonly string PressurePropertyName = GetPropertyName(x => x.Pressure);
        private Property<Pressure> pressureProperty;
        public Pressure Pressure
        {
            get { return pressureProperty.Value; }
            set { pressureProperty.Value = value; }
        }

        public static readonly string ImpedancePropertyName = GetPropertyName(x => x.Impedance);
        private Property<double> impedanceProperty;
        public double Impedance
        {
            get { return impedanceProperty.Value; }
            set { impedanceProperty.Value = value; }
        }

        public static readonly string PhasePropertyName = GetPropertyName(x => x.Phase);
        private Property<double> phaseePropety;
        public double Phase
        {
            get { return phaseePropety.Value; }
            set { phaseePropety.Value = value; }
        }
        #endregion

        #region Constructors

        public TympanometryPeak(AdmittanceStatus admittance, Pressure pressure, double impedance, double phase)
        {
            // Packs the four arguments into an Initializer so they reach CtorHelper through the
            // same ITympanometryPeak path as a copy.
            var initializer = new Initializer { Admittance = admittance, Pressure = pressure, Impedance = impedance, Phase = phase };
            CtorHelper(new DelegateValueChooser<ITympanometryPeak>(initializer));
        }

        public TympanometryPeak(ITympanometryPeak other)
        {
            // Copies through the same chooser as the value constructor, after
            // ArgumentUtil.VerifyMandatoryArgument checks other.
            CtorHelper(new DelegateValueChooser<ITympanometryPeak>(ArgumentUtil.VerifyMandatoryArgument(other, "other")));
        }

        public TympanometryPeak(IObjectSource objectSource)
        {
            // Reads starting values from objectSource with a DeserializerValueChooser instead of
            // from an ITympanometryPeak instance.
            CtorHelper(new DeserializerValueChooser<ITympanometryPeak>(ArgumentUtil.VerifyMandatoryArgument(objectSource, "objectSource")));
        }

        private void CtorHelper(IValueChooser<ITympanometryPeak> initialValueChooser)
        {
            // The factory must exist before the CreateProperty calls. Serialize, Equals,
            // GetHashCode and ToString all read through it, so every constructor sets it here.
            propertyFactory = new PropertyFactory<TympanometryPeak>();

            // Each call picks its starting value by handing the chooser the matching getter
            // lambda, then stores the created Property in the out field that backs the public
            // accessor.
            propertyFactory.CreateProperty(AdmittancePropertyName, out admittanceProperty,
                initialValueChooser.Choose(x => x.Admittance));
            propertyFactory.CreateProperty(PressurePropertyName, out pressureProperty,
                initialValueChooser.Choose(x => x.Pressure));
            propertyFactory.CreateProperty(ImpedancePropertyName, out impedanceProperty,
                initialValueChooser.Choose(x => x.Impedance));
            propertyFactory.CreateProperty(PhasePropertyName, out phaseePropety,
                initialValueChooser.Choose(x => x.Phase));
        }

        #endregion

        #region Private Types

        /// <summary>
        /// Plain holder for the four constructor arguments, existing only so they can be read as an
        /// ITympanometryPeak.
        /// </summary>
        private class Initializer : ITympanometryPeak
        {
            public AdmittanceStatus Admittance { get; set; }
            public Pressure Pressure { get; set; }
            public double Impedance { get; set; }
            public double Phase { get; set; }
        }

        #endregion

        #region ISerializable Members

        private PropertyFactory<TympanometryPeak> propertyFactory;

        public const string Moniker = "TympanometryPeak";
        private const string VersionValue = "1.0";

        #region Public Methods

        public void Serialize(ISerializer serializer)
        {
            // A null serializer is ignored and nothing is written.
            if (serializer == null)
            {
                return;
            }

            propertyFactory.Serialize(serializer);

            // Name and the version "1.0" are set after the factory writes the property values.
            serializer.Name = Moniker;
            SerializableUtil.WriteVersion(serializer, VersionValue);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            var other = obj as TympanometryPeak;

            // Any TympanometryPeak, including a derived one, compares equal when the two factories
            // compare equal. GetHashCode also comes from the factory, which keeps the two in step.
            return (other != null) && propertyFactory.Equals(other.propertyFactory);
        }

        public override string ToString()
        {
            return propertyFactory.ToString();
        }

        public override int GetHashCode()
        {
            return propertyFactory.GetHashCode();
        }

        #endregion

        #region Helper Methods

        private static string GetPropertyName(Expression<Func<TympanometryPeak, object>> propertyExpression)
        {
            return TypeUtil.GetPropertyName(propertyExpression);
        }

        #endregion

        #endregion
    }
}
