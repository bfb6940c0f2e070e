namespace ValbeLia.DorbeNex.Domain.ModelEntities
{
    using ValbeLia.IxtadorCore.Framework;
    using ValbeLia.IxtadorCore.Framework.Property;
    using ValbeLia.IxtadorCore.Util;
    using ValbeLia.DorbeNex.Domain.Model;

    using System;
    using System.Linq;
    using System.Linq.Expressions;

    using ArgumentUtil = ValbeLia.IxtadorCore.Util.ArgumentUtil;

    /// <summary>
    /// This class is used to Edit the earShift property and Implements View Contract IEtfShift.cs
    /// </summary>
    public class EtfShift : ISerializable, IEtfShift
    {
        /// <summary>
        /// Carries the constructor arguments, so the two-value constructor can go through the same
        /// value chooser path as the copy constructor.
        /// </summary>
        private class Initializer : IEtfShift
        {
            public AdmittanceStatus Admittance { get; set; }

            public Pressure Pressure { get; set; }
        }
        /// <summary>
        ///   Moniker of this class. This might be used for example to distinguish different serialized data during
        ///   runtime.
        /// </summary>
        public const string Moniker = "EftShift";

        
        #region Version

        /// <summary>
        /// Written with every serialization. Changing it changes what readers of saved data see as
        /// this type's version.
        /// </summary>
        private const string VersionValue = "1.0";

        #endregion

        #region Admittance Property

        ///<summary>
        ///    Name of the <see cref="Admittance"/> property
        ///</summary>
        private static readonly string AdmittancePropertyName =
            TypeUtil.GetPropertyName((EtfShift x) => x.Admittance);

        /// <summary>
        ///   The key field for the Admittance property
        /// </summary>
        private Property<AdmittanceStatus> admittanceProperty;

        /// <summary>
        ///   Gets or sets the value of the Admittance property.
        /// </summary>
        /// <value>The Admittance.</value>
        public AdmittanceStatus Admittance
        {
            get
            {
                return this.admittanceProperty.Value;
            }
            set
            {
                this.admittanceProperty.Value = value;
            }
        }

        #endregion

        #region Pressure Property

        ///<summary>
        ///    Name of the <see cref="Pressure"/> property
        ///</summary>
        private static readonly string PressurePropertyName =
            TypeUtil.GetPropertyName((EtfShift x) => x.Pressure);

        /// <summary>
        ///   The key field for the Pressure property
        /// </summary>
        private Property<Pressure> pressureProperty;

        /// <summary>
        ///   Gets or sets the value of the Pressure property.
        /// </summary>
        /// <value>The Pressure.</value>
        public Pressure Pressure
        {
            get
            {
                return this.pressureProperty.Value;
            }
            set
            {
                this.pressureProperty.Value = value;
            }
        }

        #endregion

        #region PropertyFactory

        /// <summary>
        ///   Used to create, handle, (de)serialize properties
        /// </summary>
        private PropertyFactory<EtfShift> propertyFactory;

        #endregion

        #region Constructors

        #region Object Creation

        /// <summary>
        ///   Initializes a new instance of the <see cref="EtfShift" /> class.
        /// </summary>
        /// <param name="admittance">The Admittance.</param>
        /// <param name="pressure">The Pressure.</param>
        public EtfShift(AdmittanceStatus admittance, Pressure pressure)
        {
            var initializer = new Initializer { Admittance = admittance, Pressure = pressure };
            // The values are wrapped so that CtorHelper handles the plain constructor, the copy
            // constructor and deserialization the same way.
            CtorHelper(new DelegateValueChooser<IEtfShift>(initializer));
        }

        /// <summary>
        ///   Initializes a new instance of the <see cref="EtfShift" /> class.
        /// </summary>
        /// <param name="other">The other <see cref="IEtfShift" />.</param>
        public EtfShift(IEtfShift other)
        {
            // A null source is rejected here before any property is created.
            CtorHelper(new DelegateValueChooser<IEtfShift>(other.VerifyMandatoryArgument("other")));
        }

        #endregion

        #region ObjectSource Ctor

        /// <summary>
        ///   Initializes a new instance of the <see cref="EtfShift" /> class.
        /// </summary>
        /// <param name="objectSource">The object source.</param>
        public EtfShift(IObjectSource objectSource)
        {
            // Initial values come from the serialized object source instead of from another
            // instance.
            CtorHelper(new DeserializerValueChooser<IEtfShift>(objectSource.VerifyMandatoryArgument("objectSource")));
        }

        #endregion
        #endregion Constructors

        /// <summary>
        /// Creates a new factory and then one property per member. Getters and setters use the
        /// property fields, so they must not be called before this has run. A new property must be
        /// added here and to the Initializer to be copied and serialized.
        /// </summary>
        private void CtorHelper(IValueChooser<IEtfShift> initialValueChooser)
        {
            propertyFactory = new PropertyFactory<EtfShift>();

            propertyFactory.CreateProperty(AdmittancePropertyName, out admittanceProperty, initialValueChooser.Choose(x => x.Admittance));
           
            propertyFactory.CreateProperty(PressurePropertyName, out pressureProperty, initialValueChooser.Choose(x => x.Pressure));
        }

        #region ISerializable Members

        /// <summary>
        ///   Account for the serialized information they supply.
        /// </summary>
        /// <param name="serializer">The serializer.</param>
        public void Serialize(ISerializer serializer)
        {
            // A null serializer is ignored, and nothing is written.
            if (serializer == null)
            {
                return;
            }
            // The properties are written first. The name and version are set after them, in this
            // order.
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

        /// <summary>
        /// The hash comes from the same factory that Equals compares, so equal instances hash the
        /// same. Changing a property afterwards changes the hash.
        /// </summary>
        public override int GetHashCode()
        {
            return propertyFactory.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            // Only another EtfShift can be equal. Another IEtfShift with the same values is not.
            var other = obj as EtfShift;
            return other != null
                   && propertyFactory.Equals(other.propertyFactory);
        }
        #endregion Equals
    }

/// <summary>
/// Turns a magnitude and phase in degrees into the admittance component that AdmittanceStatus asks
/// for.
/// </summary>
public class ImmittanceCalculator
{
    /// <summary>
    /// B gives the susceptance (sine part), G gives the conductance (cosine part), and any other
    /// status returns the magnitude unchanged. For example, magnitude 2 at phase 30 gives B = 1.0,
    /// G ≈ 1.732, and Y = 2.
    /// </summary>
    public static double GetImmittance(double immittance, double phase, AdmittanceStatus admittanceStatus)
    {
        if (Equals(admittanceStatus, AdmittanceStatus.B))
        {
            return CalculateB(immittance, phase);
        }
        if (Equals(admittanceStatus, AdmittanceStatus.G))
        {
            return CalculateG(immittance, phase);
        }
        return immittance;
    }

    /// <summary>
    /// Reads the peak of the requested component from the line. With baseline On, it subtracts the
    /// absolute value at the line's first point. Any status other than Y, B or G gives 0.
    /// </summary>
    public static double GetImmittance(DiagnosticLine line, AdmittanceStatus admittance, IxtadorCore.Domain.Model.OnOff baselineStatus)
    {

        if (Equals(admittance, AdmittanceStatus.Y))
        {
            return GetYImmitance(line, baselineStatus);
        }
        if (Equals(admittance, AdmittanceStatus.B))
        {
            return GetBImmitance(line, baselineStatus);
        }
        if (Equals(admittance, AdmittanceStatus.G))
        {
            return GetGImmitance(line, baselineStatus);
        }
        return 0d;
    }
    private static double GetYImmitance(DiagnosticLine line, IxtadorCore.Domain.Model.OnOff baselineStatus)
    {
        // Only the first peak marked Y is used. If there is none, the metric is 0, but the
        // baseline is still subtracted, so the result can be negative.
        var peak = line.Peaks.FirstOrDefault(x => x.Admittance.Equals(AdmittanceStatus.Y));
        var yMetric = peak != null ? peak.Impedance : 0;
        // The baseline is the absolute Y of the first XY pair. First() throws when XyPairs is
        // empty, but only when the baseline is On.
        var baseline = baselineStatus.Equals(IxtadorCore.Domain.Model.OnOff.On) ? Math.Abs(line.XyPairs.First().Y) : 0;
        return yMetric - baseline;
    }
    private static double GetBImmitance(DiagnosticLine line, IxtadorCore.Domain.Model.OnOff baselineStatus)
    {
        // If no B peak exists, the result is 0 and the baseline is not read, unlike the Y path.
        var peak = line.Peaks.FirstOrDefault(x => x.Admittance.Equals(AdmittanceStatus.B));
        if (peak == null)
        {
            return 0;
        }
        var bMetric = CalculateB(peak.Impedance, peak.Phase);
        // The baseline uses the same sine conversion at the first point and then takes its
        // absolute value. For example, Y = -1 at phase 90 gives B = -1, so the baseline is 1. A
        // peak B of 0.5 then yields -0.5.
        var baseline = baselineStatus.Equals(IxtadorCore.Domain.Model.OnOff.On) ? Math.Abs(CalculateB(line.XyPairs.First().Y, line.XyPairs.First().Phase)) : 0;
        return bMetric - baseline;
    }
    private static double GetGImmitance(DiagnosticLine line, IxtadorCore.Domain.Model.OnOff baselineStatus)
    {
        var peak = line.Peaks.FirstOrDefault(x => x.Admittance.Equals(AdmittanceStatus.G));
        if (peak == null)
        {
            return 0;
        }
        var gMetric = CalculateG(peak.Impedance, peak.Phase);
        // Same as the B case but with the cosine. For example, Y = 1 at phase 60 gives a baseline
        // of 0.5, and a peak G of 1.5 then yields 1.0.
        var baseline = baselineStatus.Equals(IxtadorCore.Domain.Model.OnOff.On) ? Math.Abs(CalculateG(line.XyPairs.First().Y, line.XyPairs.First().Phase)) : 0;
        return gMetric - baseline;
    }
    /// <summary>
    /// The phase is in degrees and is converted to radians before Math.Sin. For example, 30° ×
    /// π/180 ≈ 0.5236 rad, and 2 × sin(that) = 1.0.
    /// </summary>
    private static double CalculateB(double imp, double phase)
    {
        return imp*Math.Sin(phase*(Math.PI/180));
    }
    /// <summary>
    /// For example, 2 × cos(60°) = 1.0. At phase 0 the whole magnitude is conductance, and at phase
    /// 90 it is about 0.
    /// </summary>
    private static double CalculateG(double imp, double phase)
    {
        return imp * Math.Cos(phase * (Math.PI / 180));
    }
}
}
