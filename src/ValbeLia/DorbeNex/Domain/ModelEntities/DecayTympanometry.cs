/*
 * Holds one reflex-decay tympanometry test: a fifty-percent decay time, plus a selected trace and
 * its amplitude. The empty, copy and deserializing constructors all run CtorHelper with a value
 * chooser for their source. CtorHelper also sets AdmittanceStatus to Y when it is still null. Only
 * the stored factory is serialized, compared and hashed; the selected trace and amplitude sit in a
 * second local factory. A handler subscribed last keeps the selection tied to the first trace, and
 * clears it when Traces becomes empty.
 */
using System;
using System.Linq;
using ValbeLia.IxtadorCore.Domain.Model;
using ValbeLia.IxtadorCore.Framework;
using ValbeLia.IxtadorCore.Framework.Property;
using ValbeLia.IxtadorCore.Util;
using ValbeLia.DorbeNex.Domain.Model;
using ValbeLia.DorbeNex.Properties;

namespace ValbeLia.DorbeNex.Domain.ModelEntities
{
    public class DecayTympanometry : ReflexTympanometry, IReflexDecayTympanometry
    {
        /// <summary>
        /// This moniker is the serializer name, and it differs from the class name.
        /// </summary>
        public const string Moniker = "ReflexDecayTympanometry";
        private const string VersionValue = "1.1";
        public static readonly string FiftyPercentDecayTimePropertyName = GetPropertyName(x => x.FiftyPercentDecayTime);

        /// <summary>
        /// Holds only the decay time property, and only this factory reaches Serialize, Equals,
        /// GetHashCode and CreateStateSnapshot.
        /// </summary>
        private PropertyFactory<DecayTympanometry> propertyFactory;

        private Property<Millisecond> fiftyPercentDecayTimeProperty;
        private Property<Trace> selectedTraceProperty;
        private Property<double?> selectedAmplitudeProperty;

        public DecayTympanometry()
        {
            CtorHelper(new DelegateValueChooser<IReflexDecayTympanometry>(null));
        }

        public DecayTympanometry(DecayTympanometry other)
            : base(other)
        {
            // base(other) runs before the argument check; CtorHelper then copies the decay time
            // from other.
            CtorHelper(new DelegateValueChooser<IReflexDecayTympanometry>(ArgumentUtil.VerifyMandatoryArgument(other, "other")));
        }

        public DecayTympanometry(IObjectSource objectSource)
            : base(objectSource)
        {
            CtorHelper( new DeserializerValueChooser<IReflexDecayTympanometry>(ArgumentUtil.VerifyMandatoryArgument(objectSource, "objectSource")) );
        }

        /// <summary>
        /// The factory is built first, the selection is taken from the chooser's Traces, then the
        /// status default is applied, and the change handler is subscribed last.
        /// </summary>
        private void CtorHelper(IValueChooser<IReflexDecayTympanometry> initialTympanometryValueChooser)
        {
            propertyFactory = new PropertyFactory<DecayTympanometry>(OnPropertyChangedEvent);

            propertyFactory.CreateProperty(
                FiftyPercentDecayTimePropertyName,
                out fiftyPercentDecayTimeProperty,
                initialTympanometryValueChooser.Choose(x => x.FiftyPercentDecayTime));

            // The chooser's delegate is invoked with the traces property name; the first trace is
            // selected, or null when the list is empty.
            Trace selectedTrace = FindSelectedTrace(initialTympanometryValueChooser.Choose(x => x.Traces).Invoke(TracesPropertyName));

            // This factory is a local that is not kept, so its properties are not serialized or
            // compared.
            PropertyFactory<DecayTympanometry> fromExternalObject = new PropertyFactory<DecayTympanometry>(OnPropertyChangedEvent);

            fromExternalObject.CreateProperty(
                SelectedTracePropertyName,
                out selectedTraceProperty,
                selectedTrace);

            fromExternalObject.CreateProperty(
                SelectedAmplitudePropertyName,
                out selectedAmplitudeProperty,
                FindSelectedAmplitude(selectedTrace));

            // The status is set to Y only when no status came from the source, so a copied or
            // deserialized value is kept.
            if (AdmittanceStatus == null)
            {
                AdmittanceStatus = DorbeNex.Domain.Model.AdmittanceStatus.Y;
            }

            MyPropertyChanged += OnMyPropertyChanged;
        }

        public override bool IsEmpty
        {
            // Reports false whatever the contents.
            get { return false; }
        }
        
        public Millisecond FiftyPercentDecayTime
        {
            get { return fiftyPercentDecayTimeProperty.Value; }
            set { fiftyPercentDecayTimeProperty.Value = value; }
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

        public override string TestDescription
        {
            // The resource phrase is formatted with the probe tone as argument {0}.
            get { return string.Format(Resources.TestDescriptionPhrase, ProbeTone); }
        }

        public static System.Collections.Generic.IComparer<DecayTympanometry> EntityIdComparer
        {
            // Every access returns a new comparer.
            get { return new ReflexComparer<DecayTympanometry>(); }
        }

        /// <summary>
        /// On every Traces change both values are reset. An empty list sets the trace and the
        /// amplitude to null, whereas ArltTympanometry keeps the old selection in that case.
        /// </summary>
        private void OnMyPropertyChanged(string propertyName)
        {
            if (TracesPropertyName == propertyName)
            {
                Trace selectedTrace = FindSelectedTrace(Traces);
                double? selectedAmplitude = FindSelectedAmplitude(selectedTrace);

                selectedTraceProperty.Value = selectedTrace;
                selectedAmplitudeProperty.Value = selectedAmplitude;
            }
        }

        private static Trace FindSelectedTrace(System.Collections.Generic.IEnumerable<Trace> traces)
        {
            return traces.ElementAtOrDefault(0);
        }

        private static double? FindSelectedAmplitude(ITrace selectedTrace)
        {
            // Gives null with no trace, and the trace's amplitude otherwise.
            return selectedTrace != null ? (double?)selectedTrace.Amplitude : null;
        }

        public override bool IsSameKind(IKind other)
        {
            // The other object must be a DecayTympanometry or a subclass of it, and the base check
            // must also agree.
            DecayTympanometry decayTympanometry = other as DecayTympanometry;
            return decayTympanometry != null && base.IsSameKind(other);
        }

        private static string GetPropertyName(
           System.Linq.Expressions.Expression<Func<DecayTympanometry, object>> propertyExpression)
        {
            return TypeUtil.GetPropertyName(propertyExpression);
        }

        public override ITest Clone()
        {
            return new DecayTympanometry(this);
        }

        /// <summary>
        /// A null serializer is ignored. Otherwise base state is written first, then the decay
        /// time, and the name and version after both.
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

        public override bool Equals(object obj)
        {
            // Equal when it is the same reference, or when the other is this type, the base parts
            // are equal and the factories are equal.
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            DecayTympanometry decayTympanometry = obj as DecayTympanometry;
            return decayTympanometry != null &&
                (base.Equals(obj) && propertyFactory.Equals(decayTympanometry.propertyFactory));
        }

        /// <summary>
        /// Gives only the type name and entity id; CreateStateSnapshot gives the fuller text.
        /// </summary>
        public override string ToString()
        {
            Type type = typeof(DecayTympanometry);
            return string.Format("{0}: Entity Id = {1}", type.Name, EntityId);
        }

        public override string CreateStateSnapshot()
        {
            // Joins the base ToString text and this factory's text with a comma.
            return StringUtil.CommaSeparate(base.ToString(), propertyFactory.ToString());
        }

        public override int GetHashCode()
        {
            // Hashes the same parts that Equals compares.
            return ObjectUtil.CalculateHashCode(
                base.GetHashCode(),
                this.propertyFactory);
        }
    }
}
