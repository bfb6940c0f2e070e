/*
 * Represents a reflex threshold tympanometry test whose settings and results are held in
 * observable properties built by a property factory. Each constructor chooses where initial values
 * come from: a chooser made without a source, another instance, or an object source being
 * deserialized. It then hands that chooser to one shared helper that creates every property in a
 * fixed order. The selected trace and its amplitude are derived from the trace list, trace mark
 * and trace type, and they are recomputed when any of those three changes. The derived pair lives
 * in a separate factory, so it takes no part in the main factory's serialization, equality, hash
 * or snapshot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace ValbeLia.DorbeNex.Domain.ModelEntities
{
    using IxtadorCore.Domain.Model;
    using IxtadorCore.Framework;
    using IxtadorCore.Framework.Property;
    using IxtadorCore.Util;
    using Properties;
    using Model;

    public class ReflexThresholdTympanometry : ReflexTympanometry, IReflexThresholdTympanometry
    {
        #region Ctors
        /// <summary>
        /// Builds a fresh instance, giving the helper a chooser created without another instance or
        /// an object source.
        /// </summary>
        public ReflexThresholdTympanometry()
        {
            CtorHelper(new DelegateValueChooser<IReflexThresholdTympanometry>());
        }


        /// <summary>
        /// Copies another instance: the base constructor copies inherited state, then the helper
        /// takes each of this class's property values from other through the chooser.
        /// </summary>
        public ReflexThresholdTympanometry(ReflexThresholdTympanometry other)
            : base(other)
        {
            ArgumentUtil.VerifyMandatoryArgument(other, "other");
            CtorHelper(new DelegateValueChooser<IReflexThresholdTympanometry>(other: other));
        }


        /// <summary>
        /// Rebuilds an instance from serialized data, reading each property's initial value from
        /// the object source.
        /// </summary>
        public ReflexThresholdTympanometry(IObjectSource objectSource)
            : base(objectSource)
        {
            ArgumentUtil.VerifyMandatoryArgument(objectSource, "objectSource");
            CtorHelper(new DeserializerValueChooser<IReflexThresholdTympanometry>(objectSource));
        }


        /// <summary>
        /// Shared by every constructor; the timing, trace mark and trace type properties must exist
        /// before the derived values below are computed from them.
        /// </summary>
        private void CtorHelper(IValueChooser<IReflexThresholdTympanometry> initialValueChooser)
        {
            propertyFactory = new PropertyFactory<ReflexThresholdTympanometry>(OnPropertyChangedEvent);

            propertyFactory.CreateProperty(TimingPropertyName, out timingProperty, initialValueChooser.Choose(x => x.Timing));
            propertyFactory.CreateProperty(OffDurationPropertyName, out offDurationProperty, initialValueChooser.Choose(x => x.OffDuration));
            propertyFactory.CreateProperty(ThresholdSeekPropertyName, out thresholdSeekProperty, initialValueChooser.Choose(x => x.ThresholdSeek));
            // A missing ThresholdSeek value is replaced with Off, so a newly built instance always
            // reports a value here.
            if (Equals(thresholdSeekProperty.Value, null))
            {
                thresholdSeekProperty.Value = OnOff.Off;
            }

            propertyFactory.CreateProperty(MinimumChangePropertyName, out minimumChangeProperty, initialValueChooser.Choose(x => x.MinimumChange));
            propertyFactory.CreateProperty(StartHearingLevelPropertyName, out startHearingLevelProperty, initialValueChooser.Choose(x => x.StartHearingLevel));
            propertyFactory.CreateProperty(StopHearingLevelPropertyName, out stopHearingLevelProperty, initialValueChooser.Choose(x => x.StopHearingLevel));
            propertyFactory.CreateProperty(TraceMarkPropertyName, out traceMarkProperty, initialValueChooser.Choose(x => x.TraceMark));
            propertyFactory.CreateProperty(TraceTypePropertyName, out traceTypeProperty, initialValueChooser.Choose(x => x.TraceType));
            propertyFactory.CreateProperty(MarkedPropertyName, out markedProperty, initialValueChooser.Choose(x => x.Marked));
            propertyFactory.CreateProperty(ReflexTypePropertyName, out reflexTypeProperty, initialValueChooser.Choose(x => x.ReflexType));

            // Traces belongs to the base class and is not created here; the chooser's result is
            // called with the property name to get the initial list, from which the trace at
            // TraceMark is picked.
            var selectedTrace = FindSelectedTrace(initialValueChooser.Choose(x => x.Traces)(TracesPropertyName), traceMarkProperty.Value);

            // The derived properties go into a local factory, which keeps them out of
            // propertyFactory's serialization and comparisons while still raising change events
            // through the same callback.
            var derivedPropertyFactory = new PropertyFactory<ReflexThresholdTympanometry>(OnPropertyChangedEvent);
            derivedPropertyFactory.CreateProperty(SelectedTracePropertyName, out selectedTraceProperty, selectedTrace);
            derivedPropertyFactory.CreateProperty(SelectedAmplitudePropertyName, out selectedAmplitudeProperty, FindSelectedAmplitude(traceTypeProperty.Value, selectedTrace));

            // Subscribes only after every property exists, because the handler reads the trace
            // mark, trace type and both derived properties.
            MyPropertyChanged += OnMyPropertyChanged;
        }
        #endregion Ctors


        #region Properties
        /// <summary>
        /// An instance of this type is never treated as empty.
        /// </summary>
        public override bool IsEmpty
        {
            get { return false; }
        }

        public Execution Timing
        {
            get { return timingProperty.Value; }
            set { timingProperty.Value = value; }
        }


        public Millisecond OffDuration
        {
            get { return offDurationProperty.Value; }
            set { offDurationProperty.Value = value; }
        }


        public OnOff ThresholdSeek
        {
            get { return thresholdSeekProperty.Value; }
            set { thresholdSeekProperty.Value = value; }
        }


        public double? MinimumChange
        {
            get { return minimumChangeProperty.Value; }
            set { minimumChangeProperty.Value = value; }
        }


        public Decibel StartHearingLevel
        {
            get { return startHearingLevelProperty.Value; }
            set { startHearingLevelProperty.Value = value; }
        }


        public Decibel StopHearingLevel
        {
            get { return stopHearingLevelProperty.Value; }
            set { stopHearingLevelProperty.Value = value; }
        }


        public int? TraceMark
        {
            get { return traceMarkProperty.Value; }
            set { traceMarkProperty.Value = value; }
        }


        public TraceType TraceType
        {
            get { return traceTypeProperty.Value; }
            set { traceTypeProperty.Value = value; }
        }


        /// <summary>
        /// The protected setter exists for the base contract; within this class the value is
        /// assigned only by the constructor helper and the change handler.
        /// </summary>
        public override Trace SelectedTrace
        {
            get { return selectedTraceProperty.Value; }
            protected set { selectedTraceProperty.Value = value; }
        }


        public override double? SelectedAmplitude
        {
            get { return selectedAmplitudeProperty.Value; }
            protected set { selectedAmplitudeProperty.Value = value; }
        }


        /// <summary>
        /// Inserts the probe tone into a localized phrase.
        /// </summary>
        public override string TestDescription
        {
            get { return string.Format(Resources.TestDescriptionPhrase, ProbeTone); }
        }


        public bool Marked
        {
            get { return markedProperty.Value; }
            set { markedProperty.Value = value; }
        }


        public ReflexTypes ReflexType
        {
            get { return reflexTypeProperty.Value; }
            set { reflexTypeProperty.Value = value; }
        }

        /// <summary>
        /// Returns a new comparer instance on every read.
        /// </summary>
        public static IComparer<ReflexThresholdTympanometry> EntityIdComparer
        {
            get { return new ReflexComparer<ReflexThresholdTympanometry>(); }
        }
        #endregion Properties


        #region Misc Methods
        /// <summary>
        /// A null or negative mark falls back to index 0, and an index past the end yields null;
        /// for example, mark -3 selects the first trace, while mark 5 on three traces selects none.
        /// </summary>
        private static Trace FindSelectedTrace(IEnumerable<Trace> traces, int? tracemark)
        {
            var index = Math.Max(0, tracemark ?? 0);
            return traces.ElementAtOrDefault(index);
        }


        /// <summary>
        /// A no-response trace type gives NaN whatever the trace is, while a missing trace gives
        /// null, so callers can tell "no response" from "no data".
        /// </summary>
        private static double? FindSelectedAmplitude(TraceType traceType, ITrace selectedTrace)
        {
            if (ReferenceEquals(traceType, null) == false && traceType.IsNoResponse())
            {
                return double.NaN;
            }
            return (ReferenceEquals(selectedTrace, null) == false) ? selectedTrace.Amplitude : (double?)null;
        }


        /// <summary>
        /// Both values are computed before either is assigned, so the amplitude always comes from
        /// the newly selected trace. The derived properties' names are not in the list, so
        /// assigning them does not re-enter this recomputation.
        /// </summary>
        private void OnMyPropertyChanged(string propertyName)
        {
            if (propertyName == TracesPropertyName ||
                propertyName == TraceMarkPropertyName ||
                propertyName == TraceTypePropertyName)
            {
                var selectedTrace = FindSelectedTrace(Traces, traceMarkProperty.Value);
                var selectedAmplitude = FindSelectedAmplitude(traceTypeProperty.Value, selectedTrace);
                selectedTraceProperty.Value = selectedTrace;
                selectedAmplitudeProperty.Value = selectedAmplitude;
            }
        }
        #endregion Misc Methods

        /// <summary>
        /// Only another instance of this type, or of a subclass, that the base class also accepts
        /// counts as the same kind.
        /// </summary>
        public override bool IsSameKind(IKind other)
        {
            var otherThreshold = other as ReflexThresholdTympanometry;
            return ReferenceEquals(otherThreshold, null) == false && base.IsSameKind(other);
        }

        #region Meta-Data
        /// <summary>
        /// Written as the serializer name so that the serialized entry identifies this type.
        /// </summary>
        public const string Moniker = "ReflexThresholdTympanometry";

        #region PropertyName Fields
        /// <summary>
        /// Resolved once when the type initializes; these names key the properties in the factory
        /// and are matched against change notifications.
        /// </summary>
        public static readonly string TimingPropertyName = GetPropertyName(x => x.Timing);
        public static readonly string OffDurationPropertyName = GetPropertyName(x => x.OffDuration);
        public static readonly string ThresholdSeekPropertyName = GetPropertyName(x => x.ThresholdSeek);
        public static readonly string MinimumChangePropertyName = GetPropertyName(x => x.MinimumChange);
        public static readonly string StartHearingLevelPropertyName = GetPropertyName(x => x.StartHearingLevel);
        public static readonly string StopHearingLevelPropertyName = GetPropertyName(x => x.StopHearingLevel);

        public static readonly string TraceMarkPropertyName = GetPropertyName(x => x.TraceMark);
        public static readonly string TraceTypePropertyName = GetPropertyName(x => x.TraceType);

        public static readonly string MarkedPropertyName = GetPropertyName(x => x.Marked);

        public static readonly string ReflexTypePropertyName = GetPropertyName(x => x.ReflexType);


        /// <summary>
        /// Fixes the lambda's input type to this class so that the field initializers can use a
        /// bare property lambda.
        /// </summary>
        private static string GetPropertyName(Expression<Func<ReflexThresholdTympanometry, object>> propertyExpression)
        {
            return TypeUtil.GetPropertyName(propertyExpression);
        }
        #endregion PropertyName Fields
        #endregion Meta-Data

        /// <summary>
        /// Cloning goes through the copy constructor, so the derived trace and amplitude are
        /// recomputed rather than copied.
        /// </summary>
        public override ITest Clone()
        {
            return new ReflexThresholdTympanometry(this);
        }


        /// <summary>
        /// A null serializer writes nothing. Otherwise the base state is written first, followed by
        /// this class's stored properties, the name and the version.
        /// </summary>
        public override void Serialize(ISerializer serializer)
        {
            if (Equals(serializer, null))
            {
                return;
            }

            base.Serialize(serializer);
            propertyFactory.Serialize(serializer);
            serializer.Name = Moniker;
            SerializableUtil.WriteVersion(serializer, VersionValue);
        }


        /// <summary>
        /// Equality needs the same type, equal base state and equal stored properties; the derived
        /// pair follows from those values and is not compared separately.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            var other = obj as ReflexThresholdTympanometry;
            return ReferenceEquals(other, null) == false &&
                   base.Equals(obj) &&
                   propertyFactory.Equals(other.propertyFactory);
        }


        /// <summary>
        /// Shows only the type name and entity id; CreateStateSnapshot gives the full property
        /// state.
        /// </summary>
        public override string ToString()
        {
            var selfType = typeof(ReflexThresholdTympanometry);
            return string.Format("{0}: Entity Id = {1}", selfType.Name, EntityId);
        }


        /// <summary>
        /// Combines the same two parts that Equals compares, which keeps equal instances hashing
        /// alike.
        /// </summary>
        public override int GetHashCode()
        {
            return ObjectUtil.CalculateHashCode(base.GetHashCode(),
                                                propertyFactory);
        }


        public override string CreateStateSnapshot()
        {
            return base.ToString() + ", " + propertyFactory;
        }

        #region Constants
        /// <summary>
        /// Version tag written after the properties by Serialize.
        /// </summary>
        private const string VersionValue = "1.2";
        #endregion Constants

        #region Fields
        /// <summary>
        /// Holds the stored properties that are serialized, compared and hashed; the derived
        /// properties are not among them.
        /// </summary>
        private PropertyFactory<ReflexThresholdTympanometry> propertyFactory;

        private Property<Execution> timingProperty;
        private Property<Millisecond> offDurationProperty;
        private Property<OnOff> thresholdSeekProperty;
        private Property<double?> minimumChangeProperty;
        private Property<Decibel> startHearingLevelProperty;
        private Property<Decibel> stopHearingLevelProperty;

        private Property<int?> traceMarkProperty;
        private Property<TraceType> traceTypeProperty;

        private Property<bool> markedProperty;

        private Property<ReflexTypes> reflexTypeProperty;

        /// <summary>
        /// Derived values that are kept in sync by OnMyPropertyChanged and owned by the
        /// constructor's local factory.
        /// </summary>
        private Property<Trace> selectedTraceProperty;
        private Property<double?> selectedAmplitudeProperty;
        #endregion Fields
    }
}
