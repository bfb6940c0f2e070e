using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using ValbeLia.IxtadorCore.Domain.Model;
using ValbeLia.IxtadorCore.Framework;
using ValbeLia.IxtadorCore.Framework.Property;
using ValbeLia.IxtadorCore.Util;

using ValbeLia.DorbeNex.Domain.Model;
using ValbeLia.DorbeNex.Properties;

namespace ValbeLia.DorbeNex.Domain.ModelEntities
{
    /// <summary>
    /// Represents a screening tympanometry test on a patient using
    /// the IXTADOR Tympstar tympanometer.  
    /// </summary>
    /// <remarks>
    /// IXTADOR Tympstar Otoscan Domain Entity.
    /// </remarks>
    [CoverageExclude]
    public class ScreeningTympanometry : Tympanometry, IScreeningTympanometry<DiagnosticLine>
    {
        #region Constant Field  Defintions

        public const string Moniker = "ScreeningTympanometry";
        /// <summary>
        /// Bump this value whenever the stored layout changes, and add a matching upgrade chooser
        /// in CreateValueChooser.
        /// </summary>
        private const string VersionValue = "1.1";

        public readonly static string StartPressurePropertyName =
            GetPropertyName(x => x.StartPressure);
       
        public readonly static string BaselineStatusPropertyName =
            GetPropertyName(x => x.BaselineStatus);

        public readonly static string GradientStatusPropertyName =
            GetPropertyName(x => x.GradientStatus);

        public readonly static string EarCanalVolumeOrC1PropertyName =
            GetPropertyName(x => x.EarCanalVolumeOrC1);

        public readonly static string CursorXValuePropertyName =
            GetPropertyName(x => x.CursorXValue);

        public readonly static string ScreeningReflexsPropertyName =
            GetPropertyName(x => x.ScreeningReflexs);

        public readonly static string LinesPropertyName =
            GetPropertyName(x => x.Lines);

        public readonly static string PressureRangePropertyName =
            GetPropertyName(x => x.PressureRange);

        public readonly static string PressureRatePropertyName =
            GetPropertyName(x => x.PressureRate);

        /// <summary>
        /// The stored name comes from StimulusEarStatus, not from the field's name.
        /// </summary>
        public readonly static string ReflexTypeStatusPropertyName =
            GetPropertyName(x => x.StimulusEarStatus);
        #endregion

        #region Instance Field Declarations
        /// <summary>
        /// Responsible for creating properties for this tympanometry object.
        /// </summary>
        private PropertyFactory<ScreeningTympanometry> propertyFactory;

        /// <summary>
        /// The start pressure for this tympanometry creation.
        /// </summary>
        private Property<Pressure> startPresureProperty;
        /// <summary>
        /// Indicates whether or not a test was performed to determine the sensitivity via Baseline button (Device).
        /// </summary>
        private Property<OnOff> baselineStatusProperty;

        /// <summary>
        /// Indicates whether or not a test was performed to determine the tension due to Mass, Quick or Extended.
        /// </summary>
        private Property<GradientStatus> gradientStatusProperty;

        /// <summary>
        /// The ear canal volume.
        /// </summary>
        private Property<double> earCanalVolumeOrC1Property;

        /// <summary>
        /// The cursor pressure value.
        /// </summary>
        private Property<Pressure> cursorXValueProperty;

        /// <summary>
        /// Holds the published copy of the lines, while the separate lines field is the working
        /// list.
        /// </summary>
        private Property<List<DiagnosticLine>> linesProperty;

        /// <summary>
        /// The tympanometric range of a given set of diagnostic lines.  
        /// </summary>
        private Property<PressureRange> pressureRangeProperty;

        /// <summary>
        /// Holds a collection of each diagnostic lines for this tympanometry.
        /// </summary>
        private List<DiagnosticLine> lines;

        /// <summary>
        /// The tympanometric rate of a given set of diagnostic lines.
        /// </summary>
        private Property<PressureRate> pressureRateProperty;

        /// <summary>
        /// Indicates which stimulus ear(s) are to have an Acoustics Reflex Tympanometric Test executed following the diagnostic tymp.
        /// </summary>
        private Property<ScreeningStimulusEarStatus> reflexTypeProperty;

        /// <summary>
        /// The property for the screening reflex list.
        /// </summary>
        private Property<List<ScreenerReflexData>> reflexsProperty;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="ScreeningTympanometry"/> class.
        /// </summary>
        /// <remarks>
        /// The ear canal volume units is dependent upon the probe tone frequency: 
        /// 220Hz -> Milliliters (mL)
        /// 226Hz -> cc
        /// 1000Hz -> Compliance (C)
        /// </remarks>
        public ScreeningTympanometry()
        {
            // A null source gives each property its default starting value.
            CtorHelper(new DelegateValueChooser<IScreeningTympanometry<DiagnosticLine>>(null));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ScreeningTympanometry"/> class
        /// from an existing instance of <see cref="ScreeningTympanometry"/>.
        /// </summary>
        /// <param name="other">The other.</param>
        /// <remarks>
        /// The ear canal volume units is dependent upon the probe tone frequency: 
        /// 220Hz -> Milliliters (mL)
        /// 226Hz -> cc
        /// 1000Hz -> Compliance (C)
        /// </remarks>
        public ScreeningTympanometry(ScreeningTympanometry other) : base(other)
        {
            // Copies every property value from the other instance through the same creation path
            // used for new and loaded tests.
            CtorHelper(new DelegateValueChooser<IScreeningTympanometry<DiagnosticLine>>(
                ArgumentUtil.VerifyMandatoryArgument(other, "other")));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ScreeningTympanometry"/> class from an
        /// object source.
        /// </summary>
        /// <param name="objectSource">The object source.</param>
        /// <remarks>
        /// The ear canal volume units is dependent upon the probe tone frequency: 
        /// 220Hz -> Milliliters (mL)
        /// 226Hz -> cc
        /// 1000Hz -> Compliance (C)
        /// </remarks>
        public ScreeningTympanometry(IObjectSource objectSource) :
            base(objectSource)
        {
            // The chooser is picked from the stored version before any property is created, so
            // CtorHelper reads through an upgrading chooser when the data is old.
            DeserializerValueChooser<ScreeningTympanometry> deserializerValueChooser =
                CreateValueChooser(ArgumentUtil.VerifyMandatoryArgument(objectSource, "objectSource"));
            CtorHelper(deserializerValueChooser);
            // OnCompletion must run after CtorHelper, because the upgrade step writes to an
            // instance whose properties already exist.
            deserializerValueChooser.OnCompletion(this);
            // Clears the change flags raised while loading, so a freshly read test does not report
            // unsaved changes.
            propertyFactory.ResetIsChanged();
        }

        /// <summary>
        /// Helper method to all constructors for this tympanometry object.
        /// </summary>
        private void CtorHelper(IValueChooser<IScreeningTympanometry<DiagnosticLine>> initialTympanometryValueChooser)
        {
            // Every property is made through this factory so that change events, equality,
            // hashing, serialization and snapshots all cover the same set.
            propertyFactory =
                new PropertyFactory<ScreeningTympanometry>(
                    new PropertyChangedEventHandler(OnPropertyChangedEvent));

            propertyFactory.CreateProperty(
                StartPressurePropertyName,
                out startPresureProperty,
                initialTympanometryValueChooser.Choose(x => x.StartPressure));

            propertyFactory.CreateProperty(
                BaselineStatusPropertyName,
                out baselineStatusProperty,
                initialTympanometryValueChooser.Choose(x => x.BaselineStatus));

            propertyFactory.CreateProperty(
                GradientStatusPropertyName,
                out gradientStatusProperty,
                initialTympanometryValueChooser.Choose(x => x.GradientStatus));

            propertyFactory.CreateProperty(
                EarCanalVolumeOrC1PropertyName,
                out earCanalVolumeOrC1Property,
                initialTympanometryValueChooser.Choose(x => x.EarCanalVolumeOrC1));

            propertyFactory.CreateProperty(
                CursorXValuePropertyName,
                out cursorXValueProperty,
                initialTympanometryValueChooser.Choose(x => x.CursorXValue));
            propertyFactory.CreateProperty(
                LinesPropertyName,
                out linesProperty,
                initialTympanometryValueChooser.Choose(x => x.Lines));

            // The working list is kept apart from the value held by the property, so later edits
            // to it do not change the published value until it is cloned back.
            List<DiagnosticLine> diagnosticLines = linesProperty.Value;
            // A missing list starts empty, which lets Add, Remove and RemoveLines work without
            // null checks.
            lines = diagnosticLines == null ? new List<DiagnosticLine>() : diagnosticLines.Clone();

            // Range and rate are not chosen from the source. They are derived from the lines, so
            // these properties must be created after the lines.
            propertyFactory.CreateProperty(
                PressureRangePropertyName,
                out pressureRangeProperty,
                FindPressureRange(lines));

            propertyFactory.CreateProperty(
                PressureRatePropertyName,
                out pressureRateProperty,
                FindPressureRate(lines));

            propertyFactory.CreateProperty(
                ReflexTypeStatusPropertyName,
                out reflexTypeProperty,
                initialTympanometryValueChooser.Choose(x => x.StimulusEarStatus));

            propertyFactory.CreateProperty(
                ScreeningReflexsPropertyName,
                out reflexsProperty,
                initialTympanometryValueChooser.Choose(x => x.ScreeningReflexs));
        }

        #endregion 

        #region IScreeningTympanometry<DiagnosticLine> Members
        /// <inheritdoc/>
        public override bool IsEmpty
        {
            // A screening test always counts as having content.
            get { return false; }
        }

        /// <inheritdoc/>
        public Pressure StartPressure
        {
            get { return startPresureProperty.Value; }
            set { startPresureProperty.Value = value; }
        }

        /// <inheritdoc/>
        public OnOff BaselineStatus
        {
            get { return baselineStatusProperty.Value; }
            set { baselineStatusProperty.Value = value; }
        }

        /// <inheritdoc/>
        public GradientStatus GradientStatus
        {
            get { return gradientStatusProperty.Value; }
            set { gradientStatusProperty.Value = value; }
        }

        /// <inheritdoc/>
        public double EarCanalVolumeOrC1
        {
            get { return earCanalVolumeOrC1Property.Value; }
            set { earCanalVolumeOrC1Property.Value = value; }
        }

        /// <inheritdoc/>
        public Pressure CursorXValue
        {
            get { return cursorXValueProperty.Value; }
            set { cursorXValueProperty.Value = value; }
        }

        /// <inheritdoc/>
        public IEnumerable<DiagnosticLine> Lines
        {
            get { return linesProperty.Value; }
        }

        /// <inheritdoc/>
        public IEnumerable<ScreenerReflexData> ScreeningReflexs
        {
            get { return reflexsProperty.Value; }
        }

        /// <inheritdoc/>
        public ScreeningStimulusEarStatus StimulusEarStatus
        {
            get { return reflexTypeProperty.Value; }
            set { reflexTypeProperty.Value = value; }
        }
        /// <inheritdoc/>
        public PressureRange PressureRange
        {
            get { return pressureRangeProperty.Value; }
        }

       

        /// <inheritdoc/>
        public override string TestDescription
        {
            get
            {
                return String.Format(
                    Resources.TestDescriptionPhrase,
                    ProbeTone);
            }
        }

        /// <summary>
        /// The tympanometric pressure rate 
        /// </summary>
        public PressureRate PressureRate
        {
            get { return pressureRateProperty.Value; }
        }
        #endregion

        #region IScreeningTympanometry<DiagnosticLine> Members
        /// <summary>
        /// Adds the specified diagnostic line.
        /// </summary>
        /// <param name="diagnosticLine">The diagnostic line.</param>
        /// <returns>
        /// <value>true</value> if the diagnostic line could be added to this tympanometry, otherwise false.
        /// </returns>
        public bool Add(DiagnosticLine diagnosticLine)
        {
            // At most three lines are held. The same object cannot be added twice, because
            // duplicates are checked by reference rather than by Equals.
            if (lines.Count >= 3 || 
                lines.Find(x => ReferenceEquals(x, diagnosticLine)) != null)
            {
                return false;
            }

            lines.Add(diagnosticLine);
            // A fresh copy is assigned so the property sees a new value and raises its change
            // event. Mutating the held list in place would not.
            linesProperty.Value = lines.Clone();
            return true;
        }

        /// <inheritdoc/>
        public bool Add(ReflexTympanometry reflexTympanometry)
        {
            // Reflex tympanometries are not stored by this test, but the call still reports
            // success.
            return true;
        }

      
        /// <inheritdoc/>
        public bool Add(IEnumerable<ReflexThresholdTympanometry> reflexTympanometrys)
        {
            return true;
        }

        /// <inheritdoc/>
        public bool Add(ScreenerReflexData reflex)
        {
            // Adds straight into the list held by the property, without assigning a new value to
            // it.
            reflexsProperty.Value.Add(reflex);
            return true;
        }

        /// <inheritdoc/>
        public void RemoveLines()
        {
            lines.Clear();
            // Also publishes a new empty copy, so clearing is reported as a change.
            linesProperty.Value = lines.Clone();
        }

        /// <inheritdoc/>
        public bool Remove(DiagnosticLine diagnosticLine)
        {
            // Removal uses the list's equality rather than the reference check that Add uses.
            bool removed = lines.Remove(diagnosticLine);
            // The property is reassigned only when something was actually removed, so a failed
            // remove raises no change event.
            if (removed)
            {
                linesProperty.Value = lines.Clone();
            }
            return removed;
        }
        #endregion 

        /// <inheritdoc/>
        public override bool IsSameKind(IKind other)
        {
            ScreeningTympanometry tympanometry = other as ScreeningTympanometry;
            // Requires this exact kind and also whatever the base class requires.
            return tympanometry != null && base.IsSameKind(other);
        }

        /// <inheritdoc/>
        public override ITest Clone()
        {
            return new ScreeningTympanometry(this);
        }

        /// <inheritdoc/>
        public override void Serialize(ISerializer serializer)
        {
            // A null serializer writes nothing and does not throw.
            if (serializer == null)
            {
                return;
            }

            base.Serialize(serializer);
            propertyFactory.Serialize(serializer);

            // The name and version are written after the properties, and CreateValueChooser reads
            // this version back to choose how to load the data.
            serializer.Name = Moniker;
            SerializableUtil.WriteVersion(serializer, VersionValue);
        }

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            ScreeningTympanometry screeningTympanometry = obj as ScreeningTympanometry;

            // Two tests are equal only when the base state and every factory-managed property
            // match.
            return (screeningTympanometry != null &&
                    base.Equals(obj) &&
                    propertyFactory.Equals(screeningTympanometry.propertyFactory));
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            Type type = typeof(ScreeningTympanometry);
            return String.Format("{0}: Entity Id = {1}", type.Name, EntityId);
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            // Built from the same parts as Equals, so equal tests give equal hash codes.
            return ObjectUtil.CalculateHashCode(base.GetHashCode(), propertyFactory.GetHashCode());
        }

        /// <inheritdoc/>
        public override string CreateStateSnapshot()
        {
            // Appends this class's property values to the base snapshot, separated by a comma.
            return base.CreateStateSnapshot().CommaSeparate(propertyFactory.ToString());
        }

        /// <summary>
        /// Finds the pressure range in a set of Diagnostic Lines
        /// </summary>
        private static PressureRange FindPressureRange(IEnumerable<DiagnosticLine> diagnosticLines)
        {
            if (diagnosticLines == null)
            {
                return null;
            }

            // Takes the first line that has a range. With no lines, or no line with a range, the
            // result is null.
            return diagnosticLines.Where(diagnosticLine => diagnosticLine.PressureRange != null).
                Select(diagnosticLine => diagnosticLine.PressureRange).FirstOrDefault();
        }

        /// <summary>
        /// Finds the pressure rate in a set of Diagnostic Lines
        /// </summary>
        private static PressureRate FindPressureRate(IEnumerable<DiagnosticLine> diagnosticLines)
        {
            if (diagnosticLines == null)
            {
                return null;
            }

            // Same rule as the range: the first non-null rate wins, otherwise null.
            return diagnosticLines.Where(diagnosticLine => diagnosticLine.PressureRate != null).
                Select(diagnosticLine => diagnosticLine.PressureRate).FirstOrDefault();
        }

        private static string GetPropertyName(Expression<Func<ScreeningTympanometry, object>> propertyExpression)
        {
            return TypeUtil.GetPropertyName(propertyExpression);
        }

        private static DeserializerValueChooser<ScreeningTympanometry> CreateValueChooser(IObjectSource objectSource)
        {
            string versionStr;
            objectSource.Choose("Version", out versionStr);

            // Data in the current format is read property by property with no adaptation.
            if (versionStr == VersionValue)
            {
                return new DeserializerValueChooser<ScreeningTympanometry>(objectSource);
            }

            // Data with no version entry is treated as the older format, so only "1.0" or a
            // missing version reaches the upgrade path. Any other unrecognised value is taken as
            // newer data than this code can read.
            if ((versionStr == null) ||
                (Version10ToVersion11.OldVersionValue == versionStr))
            {
                return new Version10ToVersion11(objectSource);
            }

            // Refuses rather than guessing at fields from a format it does not know.
            throw new FrameworkException(SerializableUtil.NewerDataPhrase, Moniker);
        }

        #region Nested Type: Version10ToVersion11
        private class Version10ToVersion11 : DeserializerValueChooser<ScreeningTympanometry>
        {
            #region Constant Field Defintions
            public const string OldVersionValue = "1.0";
            #endregion

            #region Instance Field Definitions
            private readonly IObjectSource objectSource;
            #endregion

            #region Constructors
            public Version10ToVersion11(IObjectSource objectSource)
                : base(objectSource)
            {
                this.objectSource = ArgumentUtil.VerifyMandatoryArgument(objectSource, "objectSource");

                // The upgrade accepts only data that itself reads as version "1.0" and throws for
                // anything else.
                string versionStr = SerializableUtil.ReadVersion(objectSource);
                if (versionStr != OldVersionValue)
                    throw new FrameworkException(SerializableUtil.NewerDataPhrase, Moniker);
            }
            #endregion

            #region Overriden Methods
            /// <summary>
            /// Overridden to adapt version 1.0 data to the version 1.1 format.
            /// </summary>
            /// <param name="screening">The tympanometry being deserialized.</param>
            public override void OnCompletion(ScreeningTympanometry screening)
            {
                // Version 1.0 stored the Y axis scale as its own entry, and it is mapped onto the
                // scale range here.
                YAxisScale yAxisScale;
                objectSource.Choose("YAxisScale", out yAxisScale);
                screening.SetYAxisScaleRange(yAxisScale);
                // Setting the range during the upgrade would otherwise mark the loaded test as
                // changed.
                screening.ResetIsChanged();
            }
            #endregion
        }
        #endregion
    }
}
