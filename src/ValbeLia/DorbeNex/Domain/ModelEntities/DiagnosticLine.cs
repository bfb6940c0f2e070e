using System;
using System.Collections.Generic;
using System.Linq;
using ValbeLia.IxtadorCore.Framework;
using ValbeLia.IxtadorCore.Framework.Property;
using ValbeLia.IxtadorCore.Util;
using ValbeLia.DorbeNex.Domain.Model;

namespace ValbeLia.DorbeNex.Domain.ModelEntities
{
    public class DiagnosticLine : NotifyPropertyChanged, IDiagnosticLine, ISerializable, IComparable
    {
        public DiagnosticLine() 
        {
            // No source line is given, so every property starts from whatever the chooser gives
            // for a null source.
            CtorHelper (new DelegateValueChooser<DiagnosticLine> ((DiagnosticLine)null));
        }

        public DiagnosticLine(DiagnosticLine other)
        {
            // The source line is checked with VerifyMandatoryArgument before any of its values are
            // read. Each property then takes the value chosen from it.
            CtorHelper (new DelegateValueChooser<DiagnosticLine> (other.VerifyMandatoryArgument ("other")));
        }

        public DiagnosticLine (IObjectSource objectSource)
        {
            // Restores a saved line. Each property's starting value is chosen from objectSource.
            CtorHelper (new DeserializerValueChooser<DiagnosticLine> (objectSource.VerifyMandatoryArgument ("objectSource")));
        }

        /// <summary>
        /// Creates every property through one factory, so each one reports changes through
        /// OnPropertyChangedEvent and takes part in Serialize, Equals and GetHashCode. A property
        /// that is not created here is not saved or compared.
        /// </summary>
        private void CtorHelper (IValueChooser<DiagnosticLine> initialTympanometryValueChooser)
        {
            // The factory must exist before any CreateProperty call below.
            this.propertyFactory = new PropertyFactory<DiagnosticLine> (this.OnPropertyChangedEvent);
            this.propertyFactory.CreateProperty (CursorYPropertyName, out this.cursorYProperty, initialTympanometryValueChooser.Choose (x => x.CursorY));
            this.propertyFactory.CreateProperty (AdmittancePropertyName, out this.admittanceProperty, initialTympanometryValueChooser.Choose (x => x.AdmittanceStatus));
            this.propertyFactory.CreateProperty (PressureRangePropertyName, out this.pressureRangeProperty, initialTympanometryValueChooser.Choose (x => x.PressureRange));
            this.propertyFactory.CreateProperty (PressureRatePropertyName, out this.pressureRateProperty, initialTympanometryValueChooser.Choose (x => x.PressureRate));
            this.propertyFactory.CreateProperty (PeakCompliancePropertyName, out this.peakComplianceProperty, initialTympanometryValueChooser.Choose (x => x.PeakCompliance));
            this.propertyFactory.CreateProperty (PeakPressurePropertyName, out this.peakPressureProperty, initialTympanometryValueChooser.Choose (x => x.PeakPressure));           
            this.propertyFactory.CreateProperty (SweepDirectionPropertyName, out this.sweepDirectionProperty, initialTympanometryValueChooser.Choose (x => x.SweepDirection));
            this.propertyFactory.CreateProperty (GradientPropertyName, out this.gradientProperty, initialTympanometryValueChooser.Choose (x => x.Gradient));

            // Add now because cannot create a "list" property factory
            this.propertyFactory.CreateProperty(XyPairsPropertyName, out this.xyPairsProperty, initialTympanometryValueChooser.Choose (x => x.XyPairs));

            // Tympanometer Peaks
            this.propertyFactory.CreateProperty(PeaksPropertyName, out this.peaksProperty, initialTympanometryValueChooser.Choose (x => x.Peaks));

            // Volume and gradients
            this.propertyFactory.CreateProperty (VolumePropertyName, out this.volumeProperty, initialTympanometryValueChooser.Choose (x => x.Volume));
            this.propertyFactory.CreateProperty(VolumeGradientPropertyName, out this.volumeGradientProperty, initialTympanometryValueChooser.Choose(x=>x.VolumeGradient));
            this.propertyFactory.CreateProperty(PressureGradientPropertyName, out this.pressureGradientProperty, initialTympanometryValueChooser.Choose(x => x.PressureGradient));

            // EtfShifts
            this.propertyFactory.CreateProperty(EtfShiftsPropertyName, out this.etfShiftsProperty, initialTympanometryValueChooser.Choose (x => x.EtfShifts));

            // Qualitative types
            this.propertyFactory.CreateProperty(TympanogramTypeYPropertyName, out this.tympanogramTypeYProperty, initialTympanometryValueChooser.Choose(x => x.TympanogramTypeY));
            this.propertyFactory.CreateProperty(TympanogramSubTypeYPropertyName, out this.tympanogramSubTypeYProperty, initialTympanometryValueChooser.Choose(x => x.TympanogramSubTypeY));
            this.propertyFactory.CreateProperty(TympanogramTypeBgPropertyName, out this.tympanogramTypeBgProperty, initialTympanometryValueChooser.Choose(x => x.TympanogramTypeBg));

            // Date stamp
            this.propertyFactory.CreateProperty (TestDateTimePropertyName, out this.testDateTimeProperty, initialTympanometryValueChooser.Choose (x => x.TestDateTime));

            // Gradient status
            this.propertyFactory.CreateProperty(GradientStatusPropertyName, out this.gradientStatusProperty, initialTympanometryValueChooser.Choose(x => x.GradientStatus));

            // Keep a working copy of the XyPairs list
            List<XyPair> tempXyPairs = this.xyPairsProperty.Value;
            // The working list is a clone, so the list held by the property and the list the Add
            // and Remove methods change are never the same object. This line must stay after the
            // XyPairs property is created above, because it reads that property's value. A missing
            // list becomes an empty one, so the XyPair methods never meet null.
            this.xyPairs = tempXyPairs == null ? new List<XyPair>() : tempXyPairs.Clone();
        }

        #region Properties

        #region Cursor Y Property

        public static readonly string CursorYPropertyName = GetPropertyName (x => x.CursorY);
        private Property<double?> cursorYProperty;

        public double? CursorY
        {
            get { return this.cursorYProperty.Value; }
            set { this.cursorYProperty.Value = value; }
        }

        #endregion
        
        #region Admittance Property

        public static readonly string AdmittancePropertyName = GetPropertyName(x => x.AdmittanceStatus);
        private Property<AdmittanceStatus> admittanceProperty;

        public AdmittanceStatus AdmittanceStatus
        {
            get { return this.admittanceProperty.Value; }
            set { this.admittanceProperty.Value = value; }
        }
        #endregion

        #region Pressure Range Property

        public static readonly string PressureRangePropertyName = GetPropertyName(x => x.PressureRange);
        private Property<PressureRange> pressureRangeProperty;

        public PressureRange PressureRange
        {
            get { return this.pressureRangeProperty.Value; }
            set { this.pressureRangeProperty.Value = value; }
        }

        #endregion

        #region Pressure Rate Property

        public static readonly string PressureRatePropertyName = GetPropertyName(x => x.PressureRate);
        private Property<PressureRate> pressureRateProperty;

        public PressureRate PressureRate
        {
            get { return this.pressureRateProperty.Value; }
            set { this.pressureRateProperty.Value = value; }
        }

        #endregion
  
        #region PeakCompliancePropertyName Property

        public static readonly string PeakCompliancePropertyName = GetPropertyName(x => x.PeakCompliance);
        private Property<double?> peakComplianceProperty;

        public double? PeakCompliance
        {
            get { return this.peakComplianceProperty.Value; }
            set { this.peakComplianceProperty.Value = value; }
        }

        #endregion

        #region PeakPressure Property

        public static readonly string PeakPressurePropertyName = GetPropertyName(x => x.PeakPressure);
        private Property<Pressure> peakPressureProperty;

        public Pressure PeakPressure
        {
            get { return this.peakPressureProperty.Value; }
            set { this.peakPressureProperty.Value = value; }
        }

        #endregion

        #region Sweep Direction Property

        public static readonly string SweepDirectionPropertyName = GetPropertyName(x => x.SweepDirection);
        private Property<SweepDirection> sweepDirectionProperty;

        public SweepDirection SweepDirection
        {
            get { return this.sweepDirectionProperty.Value; }
            set { this.sweepDirectionProperty.Value = value; }
        }
        #endregion

        #region Gradient property
        public static readonly string GradientPropertyName = GetPropertyName (x => x.Gradient);
        private Property<Int32?> gradientProperty;

        public Int32? Gradient
        {
            get { return this.gradientProperty.Value; }
            set { this.gradientProperty.Value = value; }
        }
        #endregion

        #region XyPairs property region
        /// <summary>
        /// The name of the XyPairs property
        /// </summary>
        public static readonly string XyPairsPropertyName = GetPropertyName (x => x.XyPairs);

        private Property<List<XyPair>> xyPairsProperty;

        /// <summary>
        /// Gets the XyPairs property.
        /// </summary>
        public IEnumerable<XyPair> XyPairs
        {
            // Returns the list stored in the property, which the XyPair methods replace with a new
            // clone after each change.
            get
            {
                return this.xyPairsProperty.Value;
            }
        }

        #endregion

        #region Peaks

        public static readonly string PeaksPropertyName = GetPropertyName(x => x.Peaks);

        private Property<List<TympanometryPeak>> peaksProperty;

        public IEnumerable<TympanometryPeak> Peaks
        {
            get
            {
                // Returns the list stored in the property. Add(TympanometryPeak) replaces it with a
                // new list.
                return this.peaksProperty.Value;
            }
        }

        #endregion
        
        #region Volume property region

        /// <summary>
        /// The name of the Volume property
        /// </summary>
        public static readonly string VolumePropertyName = GetPropertyName (x => x.Volume);

        private Property<double> volumeProperty;

        /// <summary>
        /// Sets and gets the Volume property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public double Volume
        {
            get { return this.volumeProperty.Value; }
            set { this.volumeProperty.Value = value; }
        }

        #endregion

        #region Volume Gradient property region

        /// <summary>
        /// The name of the VolumeGradient property
        /// </summary>
        public static readonly string VolumeGradientPropertyName = GetPropertyName(x => x.VolumeGradient);

        private Property<double> volumeGradientProperty;

        /// <summary>
        /// Sets and gets the VolumeGradient property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public double VolumeGradient
        {
            get { return this.volumeGradientProperty.Value; }
            set { this.volumeGradientProperty.Value = value; }
        }

        #endregion

        #region Pressure Gradient property region

        /// <summary>
        /// The name of the PressureGradient property
        /// </summary>
        public static readonly string PressureGradientPropertyName = GetPropertyName(x => x.PressureGradient);

        private Property<double> pressureGradientProperty;

        /// <summary>
        /// Sets and gets the PressureGradient property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public double PressureGradient
        {
            get { return this.pressureGradientProperty.Value; }
            set { this.pressureGradientProperty.Value = value; }
        }

        #endregion

        #region EtfShifts property region
        /// <summary>
        /// The name of the EtfShifts property
        /// </summary>
        public static readonly string EtfShiftsPropertyName = GetPropertyName (x => x.EtfShifts);

        private Property<List<EtfShift>> etfShiftsProperty;

        /// <summary>
        /// Gets the EtfShifts property.
        /// </summary>
        public IEnumerable<EtfShift> EtfShifts
        {
            get
            {
                // Returns the list stored in the property. Add(EtfShift) replaces it with a new
                // list.
                return this.etfShiftsProperty.Value;
            }
        }
        #endregion

        #region TympanogramTypeY property region
        /// <summary>
        /// The name of the TympanogramTypeY property
        /// </summary>
        public static readonly string TympanogramTypeYPropertyName = GetPropertyName(x => x.TympanogramTypeY);

        private Property<string> tympanogramTypeYProperty;

        /// <summary>
        /// Sets and gets the TympanogramTypeY property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public string TympanogramTypeY
        {
            get
            {
                return tympanogramTypeYProperty.Value;
            }

            set
            {
                tympanogramTypeYProperty.Value = value;
            }
        }

        #endregion TympanogramTypeY property region


        #region TympanogramSubTypeY property region
        /// <summary>
        /// The name of the TympanogramSubTypeY property
        /// </summary>
        public static readonly string TympanogramSubTypeYPropertyName = GetPropertyName(x => x.TympanogramSubTypeY);

        private Property<string> tympanogramSubTypeYProperty;

        /// <summary>
        /// Sets and gets the TympanogramSubTypeY property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public string TympanogramSubTypeY
        {
            get
            {
                return tympanogramSubTypeYProperty.Value;
            }

            set
            {
                tympanogramSubTypeYProperty.Value = value;
            }
        }

        #endregion TympanogramSubTypeY property region

        #region TympanogramTypeBg property region
        /// <summary>
        /// The name of the TympanogramTypeBg property
        /// </summary>
        public static readonly string TympanogramTypeBgPropertyName = GetPropertyName(x => x.TympanogramTypeBg);

        private Property<string> tympanogramTypeBgProperty;

        /// <summary>
        /// Sets and gets the TympanogramTypeBg property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public string TympanogramTypeBg
        {
            get
            {
                return tympanogramTypeBgProperty.Value;
            }

            set
            {
                tympanogramTypeBgProperty.Value = value;
            }
        }

        #endregion TympanogramTypeBg property region

        #region Test Date Time property region
        /// <summary>
        /// The name of the TestDateTime property
        /// </summary>
        public static readonly string TestDateTimePropertyName = GetPropertyName (x => x.TestDateTime);

        private Property<DateTime> testDateTimeProperty;

        /// <summary>
        /// Sets and gets the TestDateTime property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public DateTime TestDateTime
        {
            get
            {
                return this.testDateTimeProperty.Value;
            }
            set
            {
                this.testDateTimeProperty.Value = value;
            }
        }

        #endregion

        #region Gradient Status property region

        public static readonly string GradientStatusPropertyName = GetPropertyName(x => x.GradientStatus);

        private Property<GradientStatus> gradientStatusProperty;

        public GradientStatus GradientStatus
        {
            get
            {
                return this.gradientStatusProperty.Value;
            }
            set
            {
                this.gradientStatusProperty.Value = value;
            }
        }
        #endregion

        #endregion Properties

        #region Methods

        /// <summary>
        /// Adds the specified peak to the end of the <see cref="Peaks"/> list. 
        /// </summary>
        public bool Add(TympanometryPeak peak)
        {
            // A null peak is not added and the caller gets false.
            if(peak == null)
                return false;
            
            // Builds a new list from the one the property holds (or an empty one), appends the
            // peak and assigns it through the setter.
            List<TympanometryPeak> peaks = this.peaksProperty.Value == null ? new List<TympanometryPeak>() : new List<TympanometryPeak>(this.peaksProperty.Value);
            peaks.Add(peak);
            this.peaksProperty.Value = peaks;
            return true;
        }

        /// <summary>
        /// Adds the specified ETF SHIFT to the end of the <see cref="EtfShifts"/> list. 
        /// </summary>
        public bool Add(EtfShift shift)
        {
            if (shift == null)
                return false;
            
            // Builds a new list in the same way as Add for peaks, appends the shift and assigns it
            // through the setter.
            List<EtfShift> shifts = this.etfShiftsProperty.Value == null ? new List<EtfShift>() : new List<EtfShift>(this.etfShiftsProperty.Value);
            shifts.Add(shift);
            this.etfShiftsProperty.Value = shifts;
            return true;
        }
        #region XyPair Methods
        /// <summary>
        /// Adds the specified XYPair to the end of the list. 
        /// </summary>
        public bool Add(XyPair xyPair)
        {
            // A null pair is not added and the caller gets false.
            if (xyPair == null)
                return false;
            
            this.xyPairs.Add(xyPair);
            // Hands the property a fresh clone instead of the working list itself, so the stored
            // value is a new object on every change and it goes through the property setter. Later
            // edits to the working list then do not reach the stored value until the next
            // assignment.
            this.xyPairsProperty.Value = this.xyPairs.Clone();

            return true;
        }


        /// <summary>
        /// Adds the collections of xypairs to the collection
        /// </summary>
        public void Add(IEnumerable<XyPair> _xyPairs)
        {
            // A null sequence is ignored with nothing changed.
            if (_xyPairs == null)
                return;
            
            this.xyPairs.AddRange (_xyPairs);
            // Pairs are added in the order the sequence yields them, and the property is replaced
            // once for the whole batch rather than once per pair.
            this.xyPairsProperty.Value = this.xyPairs.Clone();
        }

        /// <summary>
        /// Removes the specified XYPair from the List.  Returns whether or not the specified XYPair was removed.
        /// </summary>
        public bool Remove(XyPair xyPair)
        {
            // Removes only the first matching pair from the working list. When nothing matched,
            // the property is left as it is.
            bool removed = xyPairs.Remove(xyPair);
            if (removed == true)
            {
                // The property is replaced only when something was removed, so a failed Remove
                // changes no stored value.
                this.xyPairsProperty.Value = this.xyPairs.Clone();
            }

            return removed;
        }

        #endregion XyPair Methods

        #endregion

        #region ISerializable Members

        public void Serialize(ISerializer serializer)
        {
            // A null serializer writes nothing and raises no error.
            if (serializer == null)
                return;

            // All properties are written first, and then the name and version of this entry.
            this.propertyFactory.Serialize(serializer);

            // Moniker and VersionValue are written with every saved line. Changing either one
            // changes what is written.
            serializer.Name = Moniker;
            SerializableUtil.WriteVersion(serializer, VersionValue);
        }
        #endregion ISerializable Members

        #region Overrides

        #region Equals Override

        public override bool Equals(Object obj)
        {
            if ((Object)this == obj)
                return true;

            DiagnosticLine temp = obj as DiagnosticLine;

            // Two lines are equal when their property factories are equal. The working XyPair list
            // is not compared.
            return temp != null && this.propertyFactory.Equals(temp.propertyFactory);
        }

        #endregion Equals Override

        #region ToString Override

        public override string ToString()
        {
            Type thisType = typeof(DiagnosticLine);
            // The hash code shown here follows the property values, so the text changes when any
            // property changes.
            return string.Format("{0}: Hash Code = {1}",
                thisType.Name, this.GetHashCode());
        }

        #endregion ToString Override

        #region GetHashCode Override

        public override int GetHashCode()
        {
            // Taken from the property factory, the same as Equals, so equal lines give equal hash
            // codes. The value can change whenever a property changes, so a line should not be
            // changed while it is a key in a hash set or dictionary.
            return this.propertyFactory.GetHashCode();
        }

        #endregion GetHashCode Override

        #endregion Overrides

        #region PropertyFactory Methods

        /// <summary>
        /// For most situations, this is an obscene amount of work to simply
        /// get the property name. However, the primary motivation for this
        /// approach is to eliminate the need for "magic" strings; therefore
        /// eliminating the potential for a broken property at run time.
        /// </summary>
        private static string GetPropertyName(System.Linq.Expressions.Expression<Func<DiagnosticLine, object>> propertyExpression)
        {
            // The property name is taken from the lambda, so renaming a property also updates the
            // name used for change notifications and serialization.
            return TypeUtil.GetPropertyName<DiagnosticLine>(propertyExpression);
        }

        #endregion PropertyFactory Methods

        #region IComparable Members

        public int CompareTo(object other)
        {
            // Null or an object of another type compares as equal (0), so such items keep no
            // defined place relative to lines when sorted.
            if (other == null || !(other is DiagnosticLine))
                return 0;

            var otherDiagLine = other as DiagnosticLine;
            // Lines sort by TestDateTime in ascending order. Lines with the same time compare as
            // equal.
            return TestDateTime.CompareTo(otherDiagLine.TestDateTime);
        }

        #endregion
        
        public const string Moniker = "Line";
        /// <summary>
        /// Written by Serialize through SerializableUtil.WriteVersion.
        /// </summary>
        private const string VersionValue = "1.2";

        public string CreateStateSnapshot()
        {
            // Made from the base object text plus the property factory's text.
            return (base.ToString() + ", " + this.propertyFactory);
        }

        private PropertyFactory<DiagnosticLine> propertyFactory;

        /// <summary>
        /// The working list for the XyPair methods. It is kept apart from the property's own list,
        /// and each change is copied into the property by cloning.
        /// </summary>
        private List<XyPair> xyPairs;
    }
}
