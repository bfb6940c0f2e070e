/*
 * Models one tympanometry test that holds up to three diagnostic lines, with its settings stored
 * as change-tracked properties and a second set of values worked out from those lines.
 * Construction goes through CtorHelper. It first builds the stored properties from a value
 * chooser, then keeps a private working copy of the lines, then computes the derived values from
 * that copy. Add and Remove change the working copy, publish a fresh clone of it and recompute the
 * derived values. OnMyPropertyChanged keeps the unit and label values in step with the values they
 * depend on. Reading serialized data picks a chooser by version, and the older versions get fixed
 * up after construction.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using ValbeLia.DorbeNex.Domain.Model;
using ValbeLia.IxtadorCore.Domain.Model;
using ValbeLia.IxtadorCore.Framework;
using ValbeLia.IxtadorCore.Framework.Property;
using ValbeLia.IxtadorCore.Util;

using Resources = ValbeLia.DorbeNex.Properties.Resources;

#endregion

namespace ValbeLia.DorbeNex.Domain.ModelEntities
{
    public class EtfIntactTympanometry : Tympanometry, IDiagnosticTympanometry<DiagnosticLine>
    {
        /// <summary>
        /// Written as the serializer name and passed as the argument of every newer-data exception
        /// raised while reading.
        /// </summary>
        public const string Moniker = "EtfIntactTest";

        /// <summary>
        /// Format version written by Serialize; CreateValueChooser reads this data directly only
        /// when the stored version matches this exactly.
        /// </summary>
        private const string VersionValue = "1.2";

        /// <summary>
        /// Property names are resolved once in the static constructor. They serve as property keys
        /// and as the names OnMyPropertyChanged compares against.
        /// </summary>
        public static readonly string AutoSequencePropertyName;

        public static readonly string StartPressurePropertyName;

        public static readonly string BaselineStatusPropertyName;

        public static readonly string GradientStatusPropertyName;

        public static readonly string EarCanalVolumeOrC1PropertyName;

        public static readonly string CursorXValuePropertyName;

        public static readonly string LinesPropertyName;

        public static readonly string AdmittanceStatusPropertyName;

        public static readonly string PressureRangePropertyName;

        public static readonly string UnitPropertyName;

        public static readonly string EarCanalVolumeOrC1LabelPropertyName;

        public static readonly string AdmittanceStatusLabelPropertyName;

        public static readonly string PressureRatePropertyName;

        public static readonly string SweepDirectionPropertyName;

        /// <summary>
        /// Holds only the stored properties, so serialization, equality, hashing and snapshots
        /// cover these and none of the derived ones.
        /// </summary>
        private PropertyFactory<EtfIntactTympanometry> propertyFactory;

        #region auto properties

        private Property<OnOff> autoSequenceProperty;
        private Property<Pressure> startPressureProperty;
        private Property<OnOff> baselineStatusProperty;
        private Property<GradientStatus> gradientStatusProperty;
        private Property<double> earCanalVolumeOrC1Property;
        private Property<Pressure> cursorXValueProperty;
        private Property<List<DiagnosticLine>> linesProperty;
        private Property<AdmittanceStatus> admittanceStatusProperty;
        private Property<PressureRange> pressureRangeProperty;
        private Property<Unit> unitProperty;
        private Property<string> earCanalVolumeOrC1LabelProperty;
        private Property<string> admittanceStatusLabelProperty;
        private Property<PressureRate> pressureRateProperty;
        private Property<SweepDirection> sweepDirectionProperty;

        #endregion

        #region ctors

        /// <summary>
        /// Takes each name from a lambda, so renaming a property also updates the key used for
        /// storage and change matching.
        /// </summary>
        static EtfIntactTympanometry()
        {
            AutoSequencePropertyName = GetPropertyName(x => x.AutoSequence);
            StartPressurePropertyName = GetPropertyName(x => x.StartPressure);
            BaselineStatusPropertyName = GetPropertyName(x => x.BaselineStatus);
            GradientStatusPropertyName = GetPropertyName(x => x.GradientStatus);
            EarCanalVolumeOrC1PropertyName = GetPropertyName(x => x.EarCanalVolumeOrC1);
            CursorXValuePropertyName = GetPropertyName(x => x.CursorXValue);
            LinesPropertyName = GetPropertyName(x => x.Lines);
            AdmittanceStatusPropertyName = GetPropertyName(x => x.AdmittanceStatus);
            PressureRangePropertyName = GetPropertyName(x => x.PressureRange);
            UnitPropertyName = GetPropertyName(x => x.Unit);
            EarCanalVolumeOrC1LabelPropertyName = GetPropertyName(x => x.EarCanalVolumeOrC1Label);
            AdmittanceStatusLabelPropertyName = GetPropertyName(x => x.AdmittanceStatusLabel);
            PressureRatePropertyName = GetPropertyName(x => x.PressureRate);
            SweepDirectionPropertyName = GetPropertyName(x => x.SweepDirection);
        }

        public EtfIntactTympanometry()
        {
            // Starts from a chooser with no source object, giving each property whatever default
            // the chooser yields.
            CtorHelper(new DelegateValueChooser<IDiagnosticTympanometry<DiagnosticLine>>(null));
        }

        public EtfIntactTympanometry(EtfIntactTympanometry other)
            : base(other)
        {
            // Copies every stored property from the other instance; the derived values are then
            // recomputed from the copied lines.
            CtorHelper(new DelegateValueChooser<IDiagnosticTympanometry<DiagnosticLine>>(other.VerifyMandatoryArgument("other")));
        }

        public EtfIntactTympanometry(IObjectSource objectSource)
            : base(objectSource)
        {
            // Chooses a version-specific reader before any property is created, because CtorHelper
            // pulls its values through it.
            DeserializerValueChooser<EtfIntactTympanometry> valueChooser = CreateValueChooser(objectSource.VerifyMandatoryArgument("objectSource"));

            CtorHelper(valueChooser);

            // Runs version fix-ups only after all properties exist, since the migrations read and
            // write lines and the Y-axis scale.
            valueChooser.OnCompletion(this);

            // Clears change flags so a freshly read object does not count as edited.
            propertyFactory.ResetIsChanged();
        }

        /// <summary>
        /// Private working list behind Add and Remove. The Lines property only ever receives clones
        /// of it, so the stored value is replaced rather than changed in place.
        /// </summary>
        private List<DiagnosticLine> lines;
        #endregion

        /// <summary>
        /// The order of steps here matters: the lines must exist before anything derived from them,
        /// and the admittance status before the unit and the admittance label.
        /// </summary>
        private void CtorHelper(IValueChooser<IDiagnosticTympanometry<DiagnosticLine>> initialValueChooser)
        {
            propertyFactory = new PropertyFactory<EtfIntactTympanometry>(OnPropertyChangedEvent);

            propertyFactory.CreateProperty(AutoSequencePropertyName, out autoSequenceProperty,
                                           initialValueChooser.Choose(x => x.AutoSequence));

            propertyFactory.CreateProperty(StartPressurePropertyName, out startPressureProperty,
                                           initialValueChooser.Choose(x => x.StartPressure));

            propertyFactory.CreateProperty(BaselineStatusPropertyName, out baselineStatusProperty,
                                           initialValueChooser.Choose(x => x.BaselineStatus));

            propertyFactory.CreateProperty(GradientStatusPropertyName, out gradientStatusProperty,
                                           initialValueChooser.Choose(x => x.GradientStatus));

            propertyFactory.CreateProperty(EarCanalVolumeOrC1PropertyName, out earCanalVolumeOrC1Property,
                                           initialValueChooser.Choose(x => x.EarCanalVolumeOrC1));

            propertyFactory.CreateProperty(CursorXValuePropertyName, out cursorXValueProperty,
                                           initialValueChooser.Choose(x => x.CursorXValue));

            propertyFactory.CreateProperty(LinesPropertyName, out linesProperty,
                                           initialValueChooser.Choose(x => x.Lines));

            // A missing stored list becomes an empty working list, so Add and Remove never meet
            // null.
            List<DiagnosticLine> linesValue = linesProperty.Value;
            lines = linesValue == null ? new List<DiagnosticLine>() : linesValue.Clone();

            // Derived values use a local factory that is not kept, so they are left out of
            // Serialize, Equals and GetHashCode and are always rebuilt from the lines.
            PropertyFactory<EtfIntactTympanometry> derivedPropertyFactory = new PropertyFactory<EtfIntactTympanometry>(OnPropertyChangedEvent);

            derivedPropertyFactory.CreateProperty(AdmittanceStatusPropertyName, out admittanceStatusProperty, FindAdmittanceStatus(lines));

            derivedPropertyFactory.CreateProperty(PressureRangePropertyName, out pressureRangeProperty, FindPressureRange(lines));

            // Uses the admittance status created just above, so this line must stay after it.
            derivedPropertyFactory.CreateProperty(UnitPropertyName, out unitProperty, FindUnit(admittanceStatusProperty.Value, ProbeTone));

            derivedPropertyFactory.CreateProperty(EarCanalVolumeOrC1LabelPropertyName, out earCanalVolumeOrC1LabelProperty,
                                                  FindEarCanalVolumeOrC1Label(baselineStatusProperty.Value));

            derivedPropertyFactory.CreateProperty(AdmittanceStatusLabelPropertyName, out admittanceStatusLabelProperty,
                                                  FindAdmittanceStatusLabel(baselineStatusProperty.Value, admittanceStatusProperty.Value));

            derivedPropertyFactory.CreateProperty(PressureRatePropertyName, out pressureRateProperty, FindPressureRate(lines));

            derivedPropertyFactory.CreateProperty(SweepDirectionPropertyName, out sweepDirectionProperty, FindSweepDirection(lines));

            // Subscribed last so that every property field the handler touches is already
            // assigned.
            MyPropertyChanged += OnMyPropertyChanged;
        }

        #region properties

        /// <summary>
        /// A test of this type never reports itself as empty.
        /// </summary>
        public override bool IsEmpty
        {
            get
            {
                return false;
            }
        }

        #region auto properties

        public OnOff AutoSequence
        {
            get
            {
                return autoSequenceProperty.Value;
            }

            set
            {
                autoSequenceProperty.Value = value;
            }
        }

        public Pressure StartPressure
        {
            get
            {
                return startPressureProperty.Value;
            }

            set
            {
                startPressureProperty.Value = value;
            }
        }

        public OnOff BaselineStatus
        {
            get
            {
                return baselineStatusProperty.Value;
            }

            set
            {
                baselineStatusProperty.Value = value;
            }
        }

        public GradientStatus GradientStatus
        {
            get
            {
                return gradientStatusProperty.Value;
            }

            set
            {
                gradientStatusProperty.Value = value;
            }
        }

        public Double EarCanalVolumeOrC1
        {
            get
            {
                return earCanalVolumeOrC1Property.Value;
            }

            set
            {
                earCanalVolumeOrC1Property.Value = value;
            }
        }

        public Pressure CursorXValue
        {
            get
            {
                return cursorXValueProperty.Value;
            }

            set
            {
                cursorXValueProperty.Value = value;
            }
        }

        /// <summary>
        /// Read-only here; changes go through Add, Remove and RemoveLines, which keep the working
        /// list and the derived values in step.
        /// </summary>
        public IEnumerable<DiagnosticLine> Lines
        {
            get
            {
                return linesProperty.Value;
            }
        }

        public AdmittanceStatus AdmittanceStatus
        {
            get
            {
                return admittanceStatusProperty.Value;
            }

            // Setting this also refreshes Unit and AdmittanceStatusLabel through
            // OnMyPropertyChanged.
            set
            {
                admittanceStatusProperty.Value = value;
            }
        }

        public PressureRange PressureRange
        {
            get
            {
                return pressureRangeProperty.Value;
            }
        }

        public Unit Unit
        {
            get
            {
                return unitProperty.Value;
            }
        }

        public string EarCanalVolumeOrC1Label
        {
            get
            {
                return earCanalVolumeOrC1LabelProperty.Value;
            }
        }

        public string AdmittanceStatusLabel
        {
            get
            {
                return admittanceStatusLabelProperty.Value;
            }
        }

        public PressureRate PressureRate
        {
            get
            {
                return pressureRateProperty.Value;
            }
        }

        public SweepDirection SweepDirection
        {
            get
            {
                return sweepDirectionProperty.Value;
            }
        }

        #endregion

        public override string TestDescription
        {
            get
            {
                // Fills the probe tone into the localized description text.
                return string.Format(Resources.EtfTestDescriptionPhrase, ProbeTone);
            }
        }

        #endregion

        private static string GetPropertyName(System.Linq.Expressions.Expression<Func<EtfIntactTympanometry, object>> propertyExpression)
        {
            return TypeUtil.GetPropertyName(propertyExpression);
        }

        /// <summary>
        /// Refuses the line when three are already held or when this same instance is already
        /// present. The duplicate test uses reference identity, so an equal but separate line is
        /// still accepted.
        /// </summary>
        public bool Add(DiagnosticLine diagnosticLine)
        {
            if (lines.Count >= 3 || lines.Find(x => ReferenceEquals(x, diagnosticLine)) != null)
            {
                return false;
            }

            lines.Add(diagnosticLine);

            // Publishes a new clone so the stored value is a different list object from the
            // working copy.
            linesProperty.Value = lines.Clone();
            admittanceStatusProperty.Value = FindAdmittanceStatus(lines);
            pressureRangeProperty.Value = FindPressureRange(lines);
            pressureRateProperty.Value = FindPressureRate(lines);
            sweepDirectionProperty.Value = FindSweepDirection(lines);

            return true;
        }

        /// <summary>
        /// Empties the working list and publishes an empty clone.
        /// </summary>
        public void RemoveLines()
        {
            lines.Clear();
            linesProperty.Value = lines.Clone();
        }

        /// <summary>
        /// List.Remove matches by Equals rather than by reference and removes only the first match;
        /// the stored list and derived values are touched only when something was removed.
        /// </summary>
        public bool Remove(DiagnosticLine diagnosticLine)
        {
            bool removed = lines.Remove(diagnosticLine);

            if (removed)
            {
                linesProperty.Value = lines.Clone();
                admittanceStatusProperty.Value = FindAdmittanceStatus(lines);
                pressureRangeProperty.Value = FindPressureRange(lines);
            }

            return removed;
        }

        /// <summary>
        /// Only another instance of this exact type, or of a subclass, can match; the base class
        /// then compares its own criteria.
        /// </summary>
        public override bool IsSameKind(IKind other)
        {
            EtfIntactTympanometry otherTympanogram = other as EtfIntactTympanometry;

            return otherTympanogram != null && base.IsSameKind(otherTympanogram);
        }

        public override ITest Clone()
        {
            return new EtfIntactTympanometry(this);
        }

        /// <summary>
        /// A null serializer is ignored. The base data is written first, then the stored
        /// properties, then the name and the current version that CreateValueChooser checks on
        /// reading.
        /// </summary>
        public override void Serialize(ISerializer serializer)
        {
            if (serializer == null)
            {
                return;
            }

            base.Serialize(serializer);

            propertyFactory.Serialize(serializer);

            serializer.Name = Moniker;
            SerializableUtil.WriteVersion(serializer, VersionValue);
        }

        /// <summary>
        /// Compares base state and stored properties only; the derived values follow from the
        /// lines, so they are not compared on their own.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            EtfIntactTympanometry other = obj as EtfIntactTympanometry;

            return other != null && base.Equals(obj) && propertyFactory.Equals(other.propertyFactory);
        }

        public override string ToString()
        {
            Type type = typeof(EtfIntactTympanometry);

            return string.Format("{0}: Entity Id = {1}", type.Name, EntityId);
        }

        public override int GetHashCode()
        {
            // Combines the same two parts that Equals compares, so equal objects hash alike.
            return ObjectUtil.CalculateHashCode(base.GetHashCode(), propertyFactory.GetHashCode());
        }

        public override string CreateStateSnapshot()
        {
            return StringUtil.CommaSeparate(base.CreateStateSnapshot(), propertyFactory.ToString());
        }

        /// <summary>
        /// Refreshes each dependent value when one of its inputs changes. ProbeTone belongs to the
        /// base class, but its change notice reaches this handler too.
        /// </summary>
        private void OnMyPropertyChanged(string propertyName)
        {
            if (ProbeTonePropertyName == propertyName || AdmittanceStatusPropertyName == propertyName)
            {
                // yes, this is being derived from another dependent property
                unitProperty.Value = FindUnit(admittanceStatusProperty.Value, ProbeTone);
            }

            if (BaselineStatusPropertyName == propertyName)
            {
                earCanalVolumeOrC1LabelProperty.Value = FindEarCanalVolumeOrC1Label(baselineStatusProperty.Value);
            }

            if (BaselineStatusPropertyName == propertyName || AdmittanceStatusPropertyName == propertyName)
            {
                // yes, this is being derived from another dependent property
                admittanceStatusLabelProperty.Value = FindAdmittanceStatusLabel(baselineStatusProperty.Value, admittanceStatusProperty.Value);
            }
        }

        /// <summary>
        /// Only the Y status gets a suffix: the status text followed by "tm" when the baseline is
        /// On, otherwise by "a". Any other status is shown as its own text, and a null status gives
        /// an empty string.
        /// </summary>
        private static string FindAdmittanceStatusLabel(OnOff baselineStatus, AdmittanceStatus admittanceStatus)
        {
            if (AdmittanceStatus.Y.Equals(admittanceStatus))
            {
                return string.Format(OnOff.On.Equals(baselineStatus) ? "{0}tm" : "{0}a", admittanceStatus);
            }

            return admittanceStatus == null ? string.Empty : admittanceStatus.ToString();
        }

        private static string FindEarCanalVolumeOrC1Label(OnOff baselineStatus)
        {
            // Baseline On selects the ear canal volume label; any other value, including Off,
            // selects the C1 label.
            return OnOff.On.Equals(baselineStatus) ? Resources.EarCanalVolume : Resources.C1;
        }

        private static Unit FindUnit(AdmittanceStatus admittanceStatus, ProbeTone probeTone)
        {
            // Millilitres only for a 226 Hz probe tone together with Y status; every other case,
            // including a null status, gives mmho.
            return ProbeTone.Hz226 == probeTone && AdmittanceStatus.Y.Equals(admittanceStatus)
                       ? Unit.Ml
                       : Unit.Mmho;
        }

        /// <summary>
        /// Returns the first non-null status in line order, or null for a null list, an empty list
        /// or lines that all lack one. For example, lines with statuses null, B, Y give B.
        /// </summary>
        private static AdmittanceStatus FindAdmittanceStatus(IEnumerable<DiagnosticLine> diagnosticLines)
        {
            if (diagnosticLines == null)
            {
                return null;
            }

            foreach (DiagnosticLine diagnosticLine in diagnosticLines)
            {
                if (diagnosticLine.AdmittanceStatus != null)
                {
                    return diagnosticLine.AdmittanceStatus;
                }
            }

            return null;
        }

        /// <summary>
        /// Same first-non-null rule as the admittance status, applied to pressure rate.
        /// </summary>
        private static PressureRate FindPressureRate(IEnumerable<DiagnosticLine> diagnosticLines)
        {
            return diagnosticLines == null
                       ? null
                       : diagnosticLines.Where(diagnosticLine => diagnosticLine.PressureRate != null).Select(diagnosticLine => diagnosticLine.PressureRate).FirstOrDefault();
        }

        private static SweepDirection FindSweepDirection(IEnumerable<DiagnosticLine> diagnosticLines)
        {
            if (diagnosticLines == null)
            {
                return null;
            }

            // Stops at the first line with a direction. If that line's rate is Manual the result
            // is null, and later lines are not looked at.
            foreach (DiagnosticLine diagnosticLine in diagnosticLines)
            {
                if (diagnosticLine.SweepDirection != null)
                {
                    return (diagnosticLine.PressureRate == PressureRate.Manual) ? null : diagnosticLine.SweepDirection;
                }
            }

            return null;
        }

        /// <summary>
        /// First non-null pressure range in line order, or null when there is none.
        /// </summary>
        private static PressureRange FindPressureRange(IEnumerable<DiagnosticLine> diagnosticLines)
        {
            return diagnosticLines == null
                       ? null
                       : diagnosticLines.Where(diagnosticLine => diagnosticLine.PressureRange != null).Select(diagnosticLine => diagnosticLine.PressureRange).FirstOrDefault();
        }

        private static DeserializerValueChooser<EtfIntactTympanometry> CreateValueChooser(IObjectSource objectSource)
        {
            string versionValue;
            // Reads the stored version tag; a missing tag leaves it null.
            objectSource.Choose("Version", out versionValue);

            if (VersionValue == versionValue)
            {
                return new DeserializerValueChooser<EtfIntactTympanometry>(objectSource);
            }

            // Data with no version tag is treated as version 1.0.
            if (versionValue == null || Version10ToVersion12.OldVersionValue == versionValue)
            {
                return new Version10ToVersion12(objectSource);
            }

            if (Version11ToVersion12.OldVersionValue == versionValue)
            {
                return new Version11ToVersion12(objectSource);
            }

            // Any other version, such as "2.0", is taken as newer than this code can read.
            throw new FrameworkException(SerializableUtil.NewerDataPhrase, Moniker);
        }

        private class Version10ToVersion12 : DeserializerValueChooser<EtfIntactTympanometry>
        {
            public const string OldVersionValue = "1.0";

            private readonly IObjectSource objectSource;

            /// <summary>
            /// Checks the version again through ReadVersion and throws the newer-data exception
            /// unless it reads exactly "1.0".
            /// </summary>
            public Version10ToVersion12(IObjectSource objectSource)
                : base(objectSource)
            {
                this.objectSource = objectSource.VerifyMandatoryArgument("objectSource");
                string versionValue = objectSource.ReadVersion();
                if (versionValue != OldVersionValue)
                {
                    throw new FrameworkException(SerializableUtil.NewerDataPhrase, Moniker);
                }
            }

            /// <summary>
            /// Runs after all properties are built. It copies the first line's sweep direction and
            /// admittance status into any line lacking them, then applies the stored Y-axis scale.
            /// For example, lines with directions Up, null, null all end up Up.
            /// </summary>
            public override void OnCompletion(EtfIntactTympanometry etfIntact)
            {
                DiagnosticLine diagnosticLine = etfIntact.linesProperty.Value.FirstOrDefault();

                if (diagnosticLine != null)
                {
                    foreach (DiagnosticLine etfIntactDiagnosticLine in etfIntact.Lines)
                    {
                        if (etfIntactDiagnosticLine.SweepDirection == null && diagnosticLine.SweepDirection != null)
                        {
                            etfIntactDiagnosticLine.SweepDirection = diagnosticLine.SweepDirection;
                        }

                        if (etfIntactDiagnosticLine.AdmittanceStatus == null && diagnosticLine.AdmittanceStatus != null)
                        {
                            etfIntactDiagnosticLine.AdmittanceStatus = diagnosticLine.AdmittanceStatus;
                        }
                    }
                }

                YAxisScale yAxisScale;
                objectSource.Choose("YAxisScale", out yAxisScale);
                etfIntact.SetYAxisScaleRange(yAxisScale);

                // Clears change flags so the migration itself is not reported as an edit.
                etfIntact.ResetIsChanged();
            }
        }

        private class Version11ToVersion12 : DeserializerValueChooser<EtfIntactTympanometry>
        {
            public const string OldVersionValue = "1.1";

            private readonly IObjectSource objectSource;

            /// <summary>
            /// Like the 1.0 reader, this accepts only data whose version reads exactly "1.1".
            /// </summary>
            public Version11ToVersion12(IObjectSource objectSource)
                : base(objectSource)
            {
                this.objectSource = objectSource.VerifyMandatoryArgument("objectSource");
                string versionValue = objectSource.ReadVersion();
                if (versionValue != OldVersionValue)
                {
                    throw new FrameworkException(SerializableUtil.NewerDataPhrase, Moniker);
                }
            }

            /// <summary>
            /// For 1.1 data only the Y-axis scale is carried over; the lines are left as stored.
            /// </summary>
            public override void OnCompletion(EtfIntactTympanometry etfIntact)
            {
                YAxisScale yAxisScale;
                objectSource.Choose("YAxisScale", out yAxisScale);
                etfIntact.SetYAxisScaleRange(yAxisScale);

                etfIntact.ResetIsChanged();
            }
        }
    }
}
