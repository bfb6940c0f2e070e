/*
 * Models a Tympanometry test entity whose settings are change-tracked properties made by a
 * PropertyFactory, and whose summary values are derived from up to three DiagnosticLine objects.
 * Seven settings, including the Lines snapshot, live in one factory that is serialized, compared,
 * hashed and snapshotted. Seven derived values live in a second factory and are recomputed, never
 * stored. Add, Remove and RemoveLines edit a private working list, publish a Clone of it through
 * Lines, and recompute admittance status, pressure range, pressure rate and sweep direction.
 * OnMyPropertyChanged keeps the unit and the two labels in step with admittance status, baseline
 * status and probe tone. The default, copy and serialized-data constructors all build properties
 * through CtorHelper; loading first picks a chooser by stored version, and older formats then
 * apply a stored y-axis scale.
 */
namespace ValbeLia.DorbeNex.Domain.ModelEntities
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using System.Linq.Expressions;
    using ValbeLia.IxtadorCore.Domain.Model;
    using ValbeLia.IxtadorCore.Framework;
    using ValbeLia.IxtadorCore.Framework.Property;
    using ValbeLia.IxtadorCore.Util;
    using ValbeLia.DorbeNex.Domain.Model;
    using ValbeLia.DorbeNex.Properties;

    /// <summary>
    /// Runtime Complexity of all operations is  O(1)
    /// </summary>
    public class DiagnosticTympanometry : Tympanometry, IDiagnosticTympanometry<DiagnosticLine>
    {
        #region Read Only Fields

        /// <summary>
        /// Written as the serializer name in Serialize, and passed with the error raised for
        /// unknown data versions.
        /// </summary>
        public const string Moniker = "DiagnosticTest";
        /// <summary>
        /// Written by Serialize and matched first by CreateValueChooser. Data carrying any other
        /// version needs a matching converter class below, or loading throws.
        /// </summary>
        private const string VersionValue = "1.3";

        /// <summary>
        /// Property names are filled once by the static constructor from expressions, so they track
        /// renames. They key each property in the factories and are matched in OnMyPropertyChanged.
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

        #endregion

        #region Fields

        /// <summary>Property factory.</summary>
        private PropertyFactory<DiagnosticTympanometry> propertyFactory;
        /// <summary>
        /// The first seven properties belong to propertyFactory. Only these take part in Serialize,
        /// Equals, GetHashCode and CreateStateSnapshot.
        /// </summary>
        private Property<OnOff> autoSequenceProperty;
        private Property<Pressure> startPresureProperty;
        private Property<OnOff> baselineStatusProperty;
        private Property<GradientStatus> gradientStatusProperty;
        private Property<double> earCanalVolumeOrC1Property;
        private Property<Pressure> cursorXValueProperty;
        private Property<List<DiagnosticLine>> linesProperty;
        /// <summary>
        /// The remaining seven properties are derived. A local factory in CtorHelper creates them
        /// and they are never serialized: construction and every line edit recompute them from
        /// lines, baseline status and probe tone.
        /// </summary>
        private Property<AdmittanceStatus> admittanceStatusProperty;
        private Property<PressureRange> pressureRangeProperty;
        private Property<Unit> unitProperty;
        private Property<string> earCanalVolumeOrC1LabelProperty;
        private Property<string> admittanceStatusLabelProperty;
        private Property<PressureRate> pressureRateProperty;
        private Property<SweepDirection> sweepDirectionProperty;

        /// <summary>
        /// Working list edited by Add, Remove and RemoveLines. linesProperty receives a fresh Clone
        /// of it after each change, so callers of Lines never hold this list itself.
        /// </summary>
        private List<DiagnosticLine> lines;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DiagnosticTympanometry" /> class.</summary>
        /// <remarks>
        /// Runtime Complexity:  O(1)</remarks>
        public DiagnosticTympanometry()
        {
            // The value chooser here wraps null instead of a source instance. Every property
            // therefore starts from whatever that chooser yields for an absent source.
            this.CtorHelper(new DelegateValueChooser<IDiagnosticTympanometry<DiagnosticLine>>(null));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DiagnosticTympanometry" /> class.</summary>
        /// <param name="other">Other instance to copy from.</param>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="other"/> is null.</exception>
        /// <remarks>
        /// Runtime Complexity:  O(1)</remarks>
        public DiagnosticTympanometry(DiagnosticTympanometry other)
            : base(other)
        {
            // The chooser wraps the other instance, so each public property starts from other's
            // value. The derived properties are then recomputed from the cloned lines rather than
            // read from other.
            this.CtorHelper(new DelegateValueChooser<IDiagnosticTympanometry<DiagnosticLine>>(ArgumentUtil.VerifyMandatoryArgument(other, "other")));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DiagnosticTympanometry" /> class.</summary>
        /// <param name="objectSource">Source of serialized data.</param>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="objectSource"/> is null.</exception>
        /// <exception cref="SerializationException">Thrown if deserialization fails.</exception>
        /// <remarks>
        /// Runtime Complexity:  O(1)</remarks>
        public DiagnosticTympanometry(IObjectSource objectSource)
            : base(objectSource)
        {
            // The version stored in the data decides which chooser is used; an unknown version
            // throws before any property is created.
            var valueChooser = DiagnosticTympanometry.CreateValueChooser(ArgumentUtil.VerifyMandatoryArgument(objectSource, "objectSource"));
            this.CtorHelper(valueChooser);
            // OnCompletion runs only after CtorHelper has built every property, because the
            // older-format choosers call SetYAxisScaleRange and ResetIsChanged on the finished
            // object.
            valueChooser.OnCompletion(this);
            // Clears change tracking on the public factory, so values just read from data are not
            // reported as edits.
            this.propertyFactory.ResetIsChanged();
        }

        /// <summary>
        /// Builds every property from the given chooser; every constructor calls it once. Order
        /// matters: lines must exist before the derived values that are computed from it, and the
        /// handler is attached last.
        /// </summary>
        private void CtorHelper(IValueChooser<IDiagnosticTympanometry<DiagnosticLine>> initialValueChooser)
        {
            ArgumentUtil.VerifyMandatoryArgument(initialValueChooser, "initialValueChooser");

            // Both factories report to the same OnPropertyChangedEvent callback, so derived
            // properties raise changes the same way as settings do.
            this.propertyFactory = new PropertyFactory<DiagnosticTympanometry>(this.OnPropertyChangedEvent);
            this.propertyFactory.CreateProperty(DiagnosticTympanometry.AutoSequencePropertyName, out this.autoSequenceProperty, initialValueChooser.Choose(x => x.AutoSequence));
            this.propertyFactory.CreateProperty(DiagnosticTympanometry.StartPressurePropertyName, out this.startPresureProperty, initialValueChooser.Choose(x => x.StartPressure));
            this.propertyFactory.CreateProperty(DiagnosticTympanometry.BaselineStatusPropertyName, out this.baselineStatusProperty, initialValueChooser.Choose(x => x.BaselineStatus));
            this.propertyFactory.CreateProperty(DiagnosticTympanometry.GradientStatusPropertyName, out this.gradientStatusProperty, initialValueChooser.Choose(x => x.GradientStatus));
            this.propertyFactory.CreateProperty(DiagnosticTympanometry.EarCanalVolumeOrC1PropertyName, out this.earCanalVolumeOrC1Property, initialValueChooser.Choose(x => x.EarCanalVolumeOrC1));
            this.propertyFactory.CreateProperty(DiagnosticTympanometry.CursorXValuePropertyName, out this.cursorXValueProperty, initialValueChooser.Choose(x => x.CursorXValue));
            this.propertyFactory.CreateProperty(DiagnosticTympanometry.LinesPropertyName, out this.linesProperty, initialValueChooser.Choose(x => x.Lines));
            // A missing Lines value yields an empty working list, so later Count, Find and Remove
            // calls never meet null.
            var initialLines = this.linesProperty.Value;
            this.lines = initialLines == null ? new List<DiagnosticLine>() : initialLines.Clone();

            // This factory is local and never kept. Its properties survive only through the fields
            // they are written to, which keeps them out of Serialize, Equals and the hash code.
            var privatePropertyFactory = new PropertyFactory<DiagnosticTympanometry>(this.OnPropertyChangedEvent);
            privatePropertyFactory.CreateProperty(DiagnosticTympanometry.AdmittanceStatusPropertyName, out this.admittanceStatusProperty, FindAdmittanceStatus(this.lines));
            privatePropertyFactory.CreateProperty(DiagnosticTympanometry.PressureRangePropertyName, out this.pressureRangeProperty, FindPressureRange(this.lines));
            // This reads the admittance status created above, so that property must come first.
            // The admittance status label below depends on it in the same way.
            privatePropertyFactory.CreateProperty(DiagnosticTympanometry.UnitPropertyName, out this.unitProperty, FindUnit(this.admittanceStatusProperty.Value, this.ProbeTone));
            // On baseline status gives the ear canal volume label and any other status gives the
            // C1 label.
            privatePropertyFactory.CreateProperty(DiagnosticTympanometry.EarCanalVolumeOrC1LabelPropertyName, out this.earCanalVolumeOrC1LabelProperty, FindEarCanalVolumeOrC1Label(this.baselineStatusProperty.Value));
            privatePropertyFactory.CreateProperty(DiagnosticTympanometry.AdmittanceStatusLabelPropertyName, out this.admittanceStatusLabelProperty, FindAdmittanceStatusLabel(this.baselineStatusProperty.Value, this.admittanceStatusProperty.Value));
            privatePropertyFactory.CreateProperty(DiagnosticTympanometry.PressureRatePropertyName, out this.pressureRateProperty, FindPressureRate(this.lines));
            privatePropertyFactory.CreateProperty(DiagnosticTympanometry.SweepDirectionPropertyName, out this.sweepDirectionProperty, FindSweepDirection(this.lines));

            // Attached only after all properties exist, because the handler writes unitProperty
            // and both label properties, which are unassigned until the lines above run.
            this.MyPropertyChanged += this.OnMyPropertyChanged;
        }
        
        #endregion
        
        #region Properties

        /// <remarks>
        /// Runtime Complexity: O(1)</remarks>
        public override bool IsEmpty { get { return false; } }

        /// <see cref="IDiagnosticTympanometry.AutoSequence"/>
        /// <remarks>
        /// Runtime Complexity: O(1)</remarks>
        public OnOff AutoSequence { get { return this.autoSequenceProperty.Value; } set { this.autoSequenceProperty.Value = value; } }
        
        /// <see cref="IDiagnosticTympanometry.StartPressure"/>
        /// <remarks>
        /// Runtime Complexity: O(1)</remarks>
        public Pressure StartPressure { get { return this.startPresureProperty.Value; } set { this.startPresureProperty.Value = value; } }
        
        /// <see cref="IDiagnosticTympanometry.BaselineStatus"/>
        /// <remarks>
        /// Runtime Complexity: O(1)</remarks>
        public OnOff BaselineStatus { get { return this.baselineStatusProperty.Value; } set { this.baselineStatusProperty.Value = value; } }

        /// <see cref="IDiagnosticTympanometry.GradientStatus"/>
        /// <remarks>
        /// Runtime Complexity: O(1)</remarks>
        public GradientStatus GradientStatus { get { return this.gradientStatusProperty.Value; } set { this.gradientStatusProperty.Value = value; } }

        /// <see cref="IDiagnosticTympanometry.EarCanalVolumeOrC1"/>
        /// <remarks>
        /// Runtime Complexity: O(1)</remarks>
        public double EarCanalVolumeOrC1 { get { return this.earCanalVolumeOrC1Property.Value; } set { this.earCanalVolumeOrC1Property.Value = value; } }

        /// <see cref="IDiagnosticTympanometry.CursorXValue"/>
        /// <remarks>
        /// Runtime Complexity: O(1)</remarks>
        public Pressure CursorXValue { get { return this.cursorXValueProperty.Value; } set { this.cursorXValueProperty.Value = value; } }

        /// <see cref="IDiagnosticTympanometry.Lines"/>
        public IEnumerable<DiagnosticLine> Lines { get { return this.linesProperty.Value; } }

        /// <see cref="IDiagnosticTympanometry.AdmittanceStatus"/>
        public AdmittanceStatus AdmittanceStatus { get { return this.admittanceStatusProperty.Value; } set { this.admittanceStatusProperty.Value = value; } }

        /// <see cref="IDiagnosticTympanometry.PressureRange"/>
        public PressureRange PressureRange { get { return this.pressureRangeProperty.Value; } }

        /// <see cref="IDiagnosticTympanometry.Unit"/>
        public Unit Unit { get { return this.unitProperty.Value; } }

        /// <see cref="IDiagnosticTympanometry.EarCanalVolumeOrC1Label"/>
        public string EarCanalVolumeOrC1Label { get { return this.earCanalVolumeOrC1LabelProperty.Value; } }

        /// <see cref="IDiagnosticTympanometry.AdmittanceStatusLabel"/>
        public string AdmittanceStatusLabel { get { return this.admittanceStatusLabelProperty.Value; } }

        /// <see cref="IDiagnosticTympanometry.PressureRate"/>
        public PressureRate PressureRate { get { return this.pressureRateProperty.Value; } }

        /// <see cref="IDiagnosticTympanometry.SweepDirection"/>
        public SweepDirection SweepDirection { get { return this.sweepDirectionProperty.Value; } }

        /// <see cref="IKind.TestDescription"/>
        /// <remarks>
        /// Runtime Complexity: O(1)</remarks>
        public override string TestDescription { get { return string.Format(Resources.TestDescriptionPhrase, this.ProbeTone); } }

        #endregion

        #region Methods

        /// <summary>
        /// Runs once before first use of the type, so the name fields are set before any
        /// constructor passes them to CreateProperty.
        /// </summary>
        static DiagnosticTympanometry()
        {
            DiagnosticTympanometry.AutoSequencePropertyName = DiagnosticTympanometry.GetPropertyName(x => x.AutoSequence);
            DiagnosticTympanometry.StartPressurePropertyName = DiagnosticTympanometry.GetPropertyName(x => x.StartPressure);
            DiagnosticTympanometry.BaselineStatusPropertyName = DiagnosticTympanometry.GetPropertyName(x => x.BaselineStatus);
            DiagnosticTympanometry.GradientStatusPropertyName = DiagnosticTympanometry.GetPropertyName(x => x.GradientStatus);
            DiagnosticTympanometry.EarCanalVolumeOrC1PropertyName = DiagnosticTympanometry.GetPropertyName(x => x.EarCanalVolumeOrC1);
            DiagnosticTympanometry.CursorXValuePropertyName = DiagnosticTympanometry.GetPropertyName(x => x.CursorXValue);
            DiagnosticTympanometry.LinesPropertyName = DiagnosticTympanometry.GetPropertyName(x => x.Lines);
            DiagnosticTympanometry.AdmittanceStatusPropertyName = DiagnosticTympanometry.GetPropertyName(x => x.AdmittanceStatus);
            DiagnosticTympanometry.PressureRangePropertyName = DiagnosticTympanometry.GetPropertyName(x => x.PressureRange);
            DiagnosticTympanometry.UnitPropertyName = DiagnosticTympanometry.GetPropertyName(x => x.Unit);
            DiagnosticTympanometry.EarCanalVolumeOrC1LabelPropertyName = DiagnosticTympanometry.GetPropertyName(x => x.EarCanalVolumeOrC1Label);
            DiagnosticTympanometry.AdmittanceStatusLabelPropertyName = DiagnosticTympanometry.GetPropertyName(x => x.AdmittanceStatusLabel);
            DiagnosticTympanometry.PressureRatePropertyName = DiagnosticTympanometry.GetPropertyName(x => x.PressureRate);
            DiagnosticTympanometry.SweepDirectionPropertyName = DiagnosticTympanometry.GetPropertyName(x => x.SweepDirection);
        }

        /// <summary>
        /// The lambda boxes value-type properties to object; TypeUtil.GetPropertyName receives that
        /// expression and returns the name.
        /// </summary>
        private static string GetPropertyName(Expression<Func<DiagnosticTympanometry, object>> propertyExpression)
        {
            return TypeUtil.GetPropertyName(propertyExpression);
        }

        #region Line Methods

        /// <summary>
        /// Append the <paramref name="diagnosticLine"/> to the collection of <see cref="Lines"/> if 
        /// 1. The <paramref name="diagnosticLine"/> is not already contained in the collection, and
        /// 2. The collection of <see cref="Lines"/> is not full.
        /// </summary>
        /// <param name="diagnosticLine">The <see cref="DiagnosticLine"/> to add to the collection of <see cref="Lines"/>.</param>
        /// <returns>Returns <see langword="true" /> if the <paramref name="diagnosticLine"/> has sucessfully been added to the collection; <see langword="false" /> otherwise.</returns>
        public bool Add(DiagnosticLine diagnosticLine)
        {
            // Rejects a fifth call on a list already holding three lines, and any instance already
            // present. Duplicates are found by reference, so a distinct but equal line is still
            // accepted. Example: with lines A, B and C stored, Add(D) returns false and nothing
            // changes.
            if (this.lines.Count >= 3 || this.lines.Find(x => object.ReferenceEquals(x, diagnosticLine)) != null)
            {
                return false;
            }

            // The working list is updated first, because the published snapshot and every derived
            // value below are recomputed from it in full.
            this.lines.Add(diagnosticLine);
            this.linesProperty.Value = this.lines.Clone();
            // Assigning the admittance status is what lets OnMyPropertyChanged refresh Unit and
            // AdmittanceStatusLabel, assuming a change notification reaches it for this name.
            this.admittanceStatusProperty.Value = DiagnosticTympanometry.FindAdmittanceStatus(this.lines);
            this.pressureRangeProperty.Value = DiagnosticTympanometry.FindPressureRange(this.lines);
            this.pressureRateProperty.Value = DiagnosticTympanometry.FindPressureRate(this.lines);
            this.sweepDirectionProperty.Value = DiagnosticTympanometry.FindSweepDirection(this.lines);
            return true;
        }
        
        /// <summary>
        /// Remove <see cref="Lines" />.
        /// Runtime Complexity: O(1)
        /// </summary>
        public void RemoveLines()
        {
            // After clearing, every Find method returns null, so admittance status, pressure
            // range, pressure rate and sweep direction all become null. These steps run even when
            // the list was already empty.
            this.lines.Clear();
            this.linesProperty.Value = this.lines.Clone();
            this.admittanceStatusProperty.Value = DiagnosticTympanometry.FindAdmittanceStatus(this.lines);
            this.pressureRangeProperty.Value = DiagnosticTympanometry.FindPressureRange(this.lines);
            this.pressureRateProperty.Value = DiagnosticTympanometry.FindPressureRate(this.lines);
            this.sweepDirectionProperty.Value = DiagnosticTympanometry.FindSweepDirection(this.lines);
        }

        /// <summary>
        /// Remove the <paramref name="diagnosticLine"/> from the collection of <see cref="Lines"/>.
        /// </summary>
        /// <param name="diagnosticLine">The <see cref="DiagnosticLine"/> to remove from the collection of <see cref="Lines"/>.</param>
        /// <returns>Returns <see langword="true" /> if the <paramref name="diagnosticLine"/> has sucessfully been removed from the collection; <see langword="false" /> otherwise.</returns>
        public bool Remove(DiagnosticLine diagnosticLine)
        {
            // List.Remove matches by Equals, unlike the reference check in Add. Only the first
            // match is removed.
            var result = this.lines.Remove(diagnosticLine);
            if (result)
            {
                // Snapshot and derived values are refreshed only when something was removed; a
                // miss returns false and raises nothing.
                this.linesProperty.Value = this.lines.Clone();
                this.admittanceStatusProperty.Value = DiagnosticTympanometry.FindAdmittanceStatus(this.lines);
                this.pressureRangeProperty.Value = DiagnosticTympanometry.FindPressureRange(this.lines);
                this.pressureRateProperty.Value = DiagnosticTympanometry.FindPressureRate(this.lines);
                this.sweepDirectionProperty.Value = DiagnosticTympanometry.FindSweepDirection(this.lines);
            }

            return result;
        }

        #endregion

        /// <see cref="ITest.IsSameKind" />
        public override bool IsSameKind(IKind other)
        {
            // Both conditions must hold: other must be a DiagnosticTympanometry, and the base
            // comparison must also accept it.
            var other2 = other as DiagnosticTympanometry;
            return other2 != null && base.IsSameKind(other);
        }

        /// <see cref="IDomainEntity.Clone"/>
        /// <remarks>
        /// Runtime Complexity:  O(1)</remarks>
        public override ITest Clone()
        {
            // Goes through the copy constructor, so the clone gets its own factories, working list
            // and event subscription.
            return new DiagnosticTympanometry(this);
        }

        /// <see cref="IxtadorCore.Framework.SerializableEntity.Serialize"/>
        public override void Serialize(ISerializer serializer)
        {
            // A null serializer writes nothing and raises no error.
            if (serializer == null)
            {
                return;
            }

            // Base data is written first, then only the public factory's seven properties; derived
            // values are not written and are rebuilt on load.
            base.Serialize(serializer);

            this.propertyFactory.Serialize(serializer);
            // Name and version come after the property data. CreateValueChooser reads that version
            // back to pick a chooser.
            serializer.Name = DiagnosticTympanometry.Moniker;
            SerializableUtil.WriteVersion(serializer, DiagnosticTympanometry.VersionValue);
        }
        
        /// <see cref="object.Equals(object)"/>
        /// <remarks>
        /// Runtime Complexity:  O(1)</remarks>
        public override bool Equals(object obj)
        {
            // An object that passes the == check with this is equal without further comparison.
            if (this == obj)
            {
                return true;
            }

            var diagnosticTympanometry = obj as DiagnosticTympanometry;
            // Only the base state and the public factory are compared. The derived properties
            // follow from Lines, baseline status and probe tone, so they are left out.
            return diagnosticTympanometry != null && base.Equals(obj) && this.propertyFactory.Equals(diagnosticTympanometry.propertyFactory);
        }

        /// <see cref="object.ToString()"/>
        /// <remarks>
        /// Runtime Complexity:  O(1)</remarks>
        public override string ToString()
        {
            // Uses the declared type rather than GetType, so a subclass instance still prints this
            // class name.
            var type = typeof(DiagnosticTympanometry);
            return string.Format("{0}: Entity Id = {1}", type.Name, this.EntityId);
        }

        /// <see cref="object.GetHashCode"/>
        /// <remarks>
        /// Runtime Complexity:  O(1)</remarks>
        public override int GetHashCode()
        {
            // Combines the same two parts that Equals compares, so equal instances give equal hash
            // codes.
            return ObjectUtil.CalculateHashCode(base.GetHashCode(), this.propertyFactory.GetHashCode());
        }

        /// <see cref="IxtadorCore.Domain.Model.INonGenericDomainEntity.CreateStateSnapshot"/>
        /// <remarks>
        /// Runtime Complexity:  O(1)</remarks>
        public override string CreateStateSnapshot()
        {
            // The base snapshot comes first, then the public factory's text, joined by a comma.
            return StringUtil.CommaSeparate(base.CreateStateSnapshot(), this.propertyFactory.ToString());
        }

        /// <summary>
        /// Dependency map for derived values: probe tone or admittance status refreshes Unit;
        /// baseline status refreshes the ear canal volume or C1 label; baseline or admittance
        /// status refreshes the admittance status label. The checks are independent, so one name
        /// can trigger several updates.
        /// </summary>
        private void OnMyPropertyChanged(string propertyName)
        {
            if (Tympanometry.ProbeTonePropertyName == propertyName || DiagnosticTympanometry.AdmittanceStatusPropertyName == propertyName)
            {
                this.unitProperty.Value = DiagnosticTympanometry.FindUnit(this.admittanceStatusProperty.Value, this.ProbeTone);
            }

            if (DiagnosticTympanometry.BaselineStatusPropertyName == propertyName)
            {
                this.earCanalVolumeOrC1LabelProperty.Value = DiagnosticTympanometry.FindEarCanalVolumeOrC1Label(this.baselineStatusProperty.Value);
            }

            if (DiagnosticTympanometry.BaselineStatusPropertyName == propertyName || DiagnosticTympanometry.AdmittanceStatusPropertyName == propertyName)
            {
                this.admittanceStatusLabelProperty.Value = DiagnosticTympanometry.FindAdmittanceStatusLabel(this.baselineStatusProperty.Value, this.admittanceStatusProperty.Value);
            }
        }

        /// <summary>
        /// Only status Y gets a suffix: tm when baseline is On, a otherwise. Example: Y with
        /// baseline Off gives the status text followed by a; any other status gives its plain text.
        /// </summary>
        private static string FindAdmittanceStatusLabel(OnOff baselineStatus, AdmittanceStatus admittanceStatus)
        {
            return AdmittanceStatus.Y == admittanceStatus ? string.Format(OnOff.On == baselineStatus ? "{0}tm" : "{0}a", admittanceStatus) : string.Format("{0}", admittanceStatus);
        }

        private static string FindEarCanalVolumeOrC1Label(OnOff baselineStatus)
        {
            // Any value other than On, not just Off, selects the C1 label.
            return OnOff.On != baselineStatus ? Resources.C1 : Resources.EarCanalVolume;
        }

        private static Unit FindUnit(AdmittanceStatus admittanceStatus, ProbeTone probeTone)
        {
            // Ml results only when the probe tone is Hz226 and the status is Y; every other
            // pairing gives Mmho. Example: Hz226 with a status other than Y gives Mmho.
            return ProbeTone.Hz226 != probeTone || AdmittanceStatus.Y != admittanceStatus ? Unit.Mmho : Unit.Ml;
        }

        /// <summary>
        /// Returns the status of the first line, in list order, that has one. It returns null for a
        /// null sequence or when no line carries a status.
        /// </summary>
        private static AdmittanceStatus FindAdmittanceStatus(IEnumerable<DiagnosticLine> diagnosticLines)
        {
            if (diagnosticLines == null)
            {
                return null;
            }

            foreach (var diagnosticLine in diagnosticLines)
            {
                if (diagnosticLine.AdmittanceStatus != null)
                {
                    return diagnosticLine.AdmittanceStatus;
                }
            }

            return null;
        }

        private static PressureRate FindPressureRate(IEnumerable<DiagnosticLine> diagnosticLines)
        {
            if (diagnosticLines == null)
            {
                return null;
            }

            // Same first-non-null rule as the other finders, written with LINQ; FirstOrDefault
            // gives null when no line has a rate.
            return diagnosticLines.Where(diagnosticLine => diagnosticLine.PressureRate != null).Select(diagnosticLine => diagnosticLine.PressureRate).FirstOrDefault();
        }

        /// <summary>
        /// The first line with a sweep direction decides alone. If that line's pressure rate is
        /// Manual the result is null, and later lines are not consulted. Example: a first line with
        /// a direction and Manual rate, then a second line with a direction, gives null.
        /// </summary>
        private static SweepDirection FindSweepDirection(IEnumerable<DiagnosticLine> diagnosticLines)
        {
            if (diagnosticLines == null)
            {
                return null;
            }

            foreach (var diagnosticLine in diagnosticLines)
            {
                if (diagnosticLine.SweepDirection != null)
                {
                    return diagnosticLine.PressureRate == PressureRate.Manual ? null : diagnosticLine.SweepDirection;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the range of the first line that has one, or null when there is none or the
        /// sequence is null.
        /// </summary>
        private static PressureRange FindPressureRange(IEnumerable<DiagnosticLine> diagnosticLines)
        {
            if (diagnosticLines == null)
            {
                return null;
            }

            foreach (var diagnosticLine in diagnosticLines)
            {
                if (diagnosticLine.PressureRange != null)
                {
                    return diagnosticLine.PressureRange;
                }
            }

            return null;
        }

        #endregion

        #region Property Deserialization

        /// <summary>
        /// Chooses how to read stored properties by the Version field. The current version reads
        /// directly; 1.0, a missing version, 1.1 and 1.2 get converters; anything else, such as
        /// data from a later format, throws.
        /// </summary>
        private static DeserializerValueChooser<DiagnosticTympanometry> CreateValueChooser(IObjectSource objectSource)
        {
            string version;
            objectSource.Choose("Version", out version);
            if (version == DiagnosticTympanometry.VersionValue)
            {
                return new DeserializerValueChooser<DiagnosticTympanometry>(objectSource);
            }

            // Data with no version field is handled like version 1.0.
            if (version == null || Version10ToVersion13.OldVersionValue == version)
            {
                return new Version10ToVersion13(objectSource);
            }

            if (Version11ToVersion13.OldVersionValue == version)
            {
                return new Version11ToVersion13(objectSource);
            }

            if (Version12ToVersion13.OldVersionValue == version)
            {
                return new Version12ToVersion13(objectSource);
            }

            throw new FrameworkException(SerializableUtil.NewerDataPhrase, DiagnosticTympanometry.Moniker);
        }

        /// <summary>
        /// Converter for 1.0 data. Its property reading is inherited; after construction it also
        /// applies the stored y-axis scale.
        /// </summary>
        private class Version10ToVersion13 : DeserializerValueChooser<DiagnosticTympanometry>
        {
            public const string OldVersionValue = "1.0";

            /// <summary>
            /// Kept beyond the base constructor, because OnCompletion reads YAxisScale from it
            /// after the entity is built.
            /// </summary>
            private readonly IObjectSource objectSource;

            public Version10ToVersion13(IObjectSource objectSource)
                : base(objectSource)
            {
                this.objectSource = ArgumentUtil.VerifyMandatoryArgument(objectSource, "objectSource");
                // The version is checked again through SerializableUtil, so a mismatched source
                // fails here instead of being read as 1.0.
                var sourceVersion = SerializableUtil.ReadVersion(objectSource);
                if (sourceVersion != Version10ToVersion13.OldVersionValue)
                {
                    throw new FrameworkException(SerializableUtil.NewerDataPhrase, DiagnosticTympanometry.Moniker);
                }
            }

            /// <summary>
            /// Reads YAxisScale from the old data and passes it to SetYAxisScaleRange. It then
            /// resets change tracking so the converted value is not counted as an edit.
            /// </summary>
            public override void OnCompletion(DiagnosticTympanometry tympanometry)
            {
                YAxisScale yAxisScale;
                this.objectSource.Choose("YAxisScale", out yAxisScale);
                tympanometry.SetYAxisScaleRange(yAxisScale);
                tympanometry.ResetIsChanged();
            }
        }

        /// <summary>
        /// Converter for 1.1 data; it works like the 1.0 converter, with its own version check.
        /// </summary>
        private class Version11ToVersion13 : DeserializerValueChooser<DiagnosticTympanometry>
        {
            public const string OldVersionValue = "1.1";

            private readonly IObjectSource objectSource;

            public Version11ToVersion13(IObjectSource objectSource)
                : base(objectSource)
            {
                this.objectSource = ArgumentUtil.VerifyMandatoryArgument(objectSource, "objectSource");
                var sourceVersion = SerializableUtil.ReadVersion(objectSource);
                if (sourceVersion != Version11ToVersion13.OldVersionValue)
                {
                    throw new FrameworkException(SerializableUtil.NewerDataPhrase, DiagnosticTympanometry.Moniker);
                }
            }

            public override void OnCompletion(DiagnosticTympanometry tympanometry)
            {
                YAxisScale yAxisScale;
                this.objectSource.Choose("YAxisScale", out yAxisScale);
                tympanometry.SetYAxisScaleRange(yAxisScale);
                tympanometry.ResetIsChanged();
            }
        }

        /// <summary>
        /// Converter for 1.2 data; again it reads properties through the base class and applies the
        /// stored y-axis scale on completion.
        /// </summary>
        private class Version12ToVersion13 : DeserializerValueChooser<DiagnosticTympanometry>
        {
            public const string OldVersionValue = "1.2";

            private readonly IObjectSource objectSource;

            public Version12ToVersion13(IObjectSource objectSource)
                : base(objectSource)
            {
                this.objectSource = ArgumentUtil.VerifyMandatoryArgument(objectSource, "objectSource");
                var sourceVersion = SerializableUtil.ReadVersion(objectSource);
                // A version other than 1.2 in the source throws the same error as an unknown
                // version in CreateValueChooser.
                if (sourceVersion != Version12ToVersion13.OldVersionValue)
                {
                    throw new FrameworkException(SerializableUtil.NewerDataPhrase, DiagnosticTympanometry.Moniker);
                }
            }

            public override void OnCompletion(DiagnosticTympanometry tympanometry)
            {
                YAxisScale yAxisScale;
                this.objectSource.Choose("YAxisScale", out yAxisScale);
                // The scale is applied after every property exists, since this runs from the
                // constructor only after CtorHelper.
                tympanometry.SetYAxisScaleRange(yAxisScale);
                tympanometry.ResetIsChanged();
            }
        }

        #endregion
    }
}
