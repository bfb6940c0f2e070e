/*
 * Holds one latency-type reflex tympanometry test: prestimulus time, number averaged, latency
 * results and calculated results, plus a selected trace and its amplitude. The empty, copy and
 * deserializing constructors all run CtorHelper, each with a value chooser that supplies starting
 * values from no source, from another instance or from an object source. Values live in properties
 * created through PropertyFactory objects that report changes through OnPropertyChangedEvent. Only
 * the stored factory is serialized, compared and hashed; the selected trace and amplitude sit in a
 * second factory. A handler added last in CtorHelper moves the selection to the first trace
 * whenever Traces changes to a non-empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValbeLia.IxtadorCore.Domain.Model;
using ValbeLia.IxtadorCore.Framework;
using ValbeLia.IxtadorCore.Framework.Property;
using ValbeLia.IxtadorCore.Util;
using ValbeLia.DorbeNex.Domain.Model;
using ValbeLia.DorbeNex.Properties;
using LatencyLabel = ValbeLia.DorbeNex.Source.ValbeLia.DorbeNex.Domain.Model.LatencyLabel;

namespace ValbeLia.DorbeNex.Domain.ModelEntities
{
    public class ArltTympanometry : ReflexTympanometry, IArltTympanometry
    {
        /// <summary>
        /// Serialize writes this as the serializer name, with VersionValue as the version.
        /// </summary>
        public const string Moniker = "ArltTympanometry";
        private const string VersionValue = "1.0";
        /// <summary>
        /// Each name is read from a property expression through TypeUtil rather than typed as a
        /// literal, and CreateProperty uses it as the property's key.
        /// </summary>
        public static readonly string NumberAveragedPropertyName = GetPropertyName(x => x.NumberAveraged);
        public static readonly string PrestimulusTimePropertyName = GetPropertyName(x => x.PrestimulusTime);
        public static readonly string LatencyResultsPropertyName = GetPropertyName(x => x.LatencyResults);
        public static readonly string CalculatedResultsPropertyName = GetPropertyName(x => x.CalculatedResults);

        /// <summary>
        /// Only this factory's properties are passed to Serialize, Equals and GetHashCode.
        /// </summary>
        private PropertyFactory<ArltTympanometry> propertyFactory;

        private Property<int> numberAveragedProperty;
        private Property<Millisecond> prestimulusTimeProperty;
        private Property<List<LatencyResult>> latencyResultsProperty;
        private Property<List<CalculatedLatencyResult>> calculatedResultsProperty;
        private Property<Trace> selectedTraceProperty;
        private Property<double?> selectedAmplitudeProperty;

        public ArltTympanometry()
        {
            // The chooser has no source object, so each starting value is whatever
            // DelegateValueChooser yields for null.
            CtorHelper(new DelegateValueChooser<IArltTympanometry>(null));
        }

        /// <summary>
        /// base(other) runs before the argument check, so the base constructor receives other
        /// first; CtorHelper then takes this type's values from other.
        /// </summary>
        public ArltTympanometry(ArltTympanometry other)
            : base(other)
        {
            CtorHelper(new DelegateValueChooser<IArltTympanometry>(ArgumentUtil.VerifyMandatoryArgument(other, "other")));
        }

        public ArltTympanometry(IObjectSource objectSource)
            : base(objectSource)
        {
            CtorHelper(
                new DeserializerValueChooser<IArltTympanometry>(ArgumentUtil.VerifyMandatoryArgument(objectSource, "objectSource")));
        }

        /// <summary>
        /// The factory must exist before any property is created, and the selected trace is worked
        /// out from the chooser's Traces before MyPropertyChanged is subscribed, which comes last.
        /// </summary>
        protected void CtorHelper(IValueChooser<IArltTympanometry> initialValueChooser)
        {
            // Each property created by this factory gets the entity's OnPropertyChangedEvent as
            // its change callback.
            propertyFactory = new PropertyFactory<ArltTympanometry>(OnPropertyChangedEvent);

            propertyFactory.CreateProperty(
                PrestimulusTimePropertyName,
                out prestimulusTimeProperty,
                initialValueChooser.Choose(x => x.PrestimulusTime));

            propertyFactory.CreateProperty(
                NumberAveragedPropertyName,
                out numberAveragedProperty,
                initialValueChooser.Choose(x => x.NumberAveraged));

            // Latency results come from the copied or read record, each list a new one; with
            // neither they start empty.
            propertyFactory.CreateProperty(
                LatencyResultsPropertyName,
                out latencyResultsProperty,
                initialValueChooser.Choose<LatencyResult>(x => x.LatencyResults));

            // Registered under its own calculated results name, separate from the one above.
            propertyFactory.CreateProperty(
                CalculatedResultsPropertyName,
                out calculatedResultsProperty,
                initialValueChooser.Choose<CalculatedLatencyResult>(x => x.CalculatedResults));

            // Choose returns a delegate that is invoked with the traces property name. The first
            // trace becomes the selection, or null when the list is empty.
            Trace selectedTrace = FindSelectedTrace(
                initialValueChooser.Choose(x => x.Traces).Invoke(TracesPropertyName));

            // A local factory that is not stored, so the two properties it creates are left out of
            // Serialize, Equals and GetHashCode.
            PropertyFactory<ArltTympanometry> fromExternalObject = new PropertyFactory<ArltTympanometry>(
                                OnPropertyChangedEvent);

            fromExternalObject.CreateProperty(
                SelectedTracePropertyName,
                out selectedTraceProperty,
                selectedTrace);

            // The amplitude follows the chosen trace and is null when there is no trace.
            fromExternalObject.CreateProperty(
                SelectedAmplitudePropertyName,
                out selectedAmplitudeProperty,
                FindSelectedAmplitude(selectedTrace));


            MyPropertyChanged += OnMyPropertyChanged;
        }

        public Millisecond PrestimulusTime
        {
            get
            {
                return prestimulusTimeProperty.Value;
            }
            set
            {
                prestimulusTimeProperty.Value = value;
            }
        }

        public int NumberAveraged
        {
            get
            {
                return numberAveragedProperty.Value;
            }
            set
            {
                numberAveragedProperty.Value = value;
            }
        }

        public List<LatencyResult> LatencyResults
        {
            get { return latencyResultsProperty.Value; }
            private set { latencyResultsProperty.Value = value; }
        }

        public List<CalculatedLatencyResult> CalculatedResults
        {
            get { return calculatedResultsProperty.Value; }
        }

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
        /// The resource phrase is formatted with the probe tone as argument {0}.
        /// </summary>
        public override string TestDescription
        {
            get { return string.Format(Resources.TestDescriptionPhrase, ProbeTone); }
        }

        /// <summary>
        /// Reports false even when no traces or results are present.
        /// </summary>
        public override bool IsEmpty
        {
            get { return false; }
        }
   
        /// <summary>
        /// This auto-property sits outside the property factory, so Serialize, Equals, GetHashCode
        /// and the copy constructor do not carry it.
        /// </summary>
        public LatencyMeasurementType MeasurementType { get; set; }

        /// <summary>
        /// Runs only for a Traces change with at least one trace, and then selects the first trace
        /// and its amplitude. When Traces becomes empty, the earlier selection stays in place.
        /// </summary>
        private void OnMyPropertyChanged(string propertyName)
        {
            if (TracesPropertyName == propertyName && Traces.Any())
            {
                Trace selectedTrace = Traces.First();
                selectedTraceProperty.Value = selectedTrace;
                selectedAmplitudeProperty.Value = selectedTrace.Amplitude;
            }
        }

        private static Trace FindSelectedTrace(IEnumerable<Trace> traces)
        {
            // ElementAtOrDefault(0) gives null for an empty sequence instead of throwing.
            return traces.ElementAtOrDefault(0);
        }

        private static double? FindSelectedAmplitude(ITrace selectedTrace)
        {
            return selectedTrace != null ? (double?)selectedTrace.Amplitude : null;
        }

        public override bool IsSameKind(IKind other)
        {
            // The other object must be an ArltTympanometry or a subclass of it, and the base check
            // must also agree.
            return other is ArltTympanometry && base.IsSameKind(other);
        }

        private static string GetPropertyName(
           System.Linq.Expressions.Expression<Func<ArltTympanometry, object>> propertyExpression)
        {
            return TypeUtil.GetPropertyName(propertyExpression);
        }

        public override ITest Clone()
        {
            // Goes through the copy constructor, so base state and this factory's values are taken
            // from this instance.
            return new ArltTympanometry(this);
        }

        public string GetFirstLatencyTime()
        {
            // Takes the first result labelled L1; the static Equals also copes with a null label.
            LatencyResult firstLabelResult = latencyResultsProperty.Value.FirstOrDefault(
                           x => Equals(x.Label, LatencyLabel.L1));

            // The time is returned only when an L1 result exists and IsValid is true. A missing or
            // invalid L1 gives the NR value's text instead.
            return firstLabelResult != null && firstLabelResult.IsValid ?
                Convert.ToString(firstLabelResult.Time) : ReflexTestResults.NR.ToString();

        }

        public override void Serialize(ISerializer serializer)
        {
            // A null serializer writes nothing and raises no error.
            if (serializer == null)
            {
                return;
            }

            // Base state is written first, then this factory's properties, and the name and
            // version are set after both.
            base.Serialize(serializer);

            propertyFactory.Serialize(serializer);

            serializer.Name = Moniker;
            SerializableUtil.WriteVersion(serializer, VersionValue);
        }

        public override bool Equals(object obj)
        {
            ArltTympanometry arltTympanometry = obj as ArltTympanometry;
            // Two objects are equal when they are the same reference, or when the other is this
            // type, the base parts are equal and the factories are equal. The selected trace and
            // amplitude are not compared.
            return ReferenceEquals(this, obj) ||
                (arltTympanometry != null &&
                base.Equals(obj) &&
                propertyFactory.Equals(arltTympanometry.propertyFactory));
        }

        public override int GetHashCode()
        {
            // Hashes the same parts that Equals compares, which keeps the two consistent.
            return ObjectUtil.CalculateHashCode(
                base.GetHashCode(),
                this.propertyFactory);
        }

        public static IComparer<ArltTympanometry> EntityIdComparer
        {
            // Every call builds a new comparer.
            get { return new ReflexComparer<ArltTympanometry>(); }
        }
    }
}
