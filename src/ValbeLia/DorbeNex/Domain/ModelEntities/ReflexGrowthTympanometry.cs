/*
 * Models a reflex growth tympanometry test as a list of reflex threshold measurements, built on
 * the threshold test it derives from. All three constructors go through CtorHelper. It takes
 * initial values from an empty chooser, a copy source or a deserializer, runs the base helper,
 * then registers the reflexes list with a property factory that raises change events. Adding a
 * reflex or removing one copies ear, probe tone, device and timing fields from the first reflex
 * onto this test. It also copies the trace and amplitude of the first marked reflex.
 * Serialization, equality, hashing and snapshots combine the base results with the factory's
 * properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Xml.Serialization;
using ValbeLia.IxtadorCore.Domain.Model;
using ValbeLia.IxtadorCore.Framework;
using ValbeLia.IxtadorCore.Framework.Property;
using ValbeLia.IxtadorCore.Util;
using ValbeLia.DorbeNex.Domain.Model;
using ValbeLia.DorbeNex.Properties;

namespace ValbeLia.DorbeNex.Domain.ModelEntities
{
    public class ReflexGrowthTympanometry : ReflexThresholdTympanometry, IReflexGrowthTympanometry
    {
        public const string Moniker = "ReflexGrowthTympanometry";
        private const string VersionValue = "1.0";
        /// <summary>
        /// The name comes from the lambda, so it stays in step with the Reflexes property and
        /// serves as the registration key in CtorHelper.
        /// </summary>
        public static readonly string ReflexesPropertyName = TypeUtil.GetPropertyName<ReflexGrowthTympanometry>(
            x => x.Reflexes);

        #region Properties and properties-related fields

        /// <summary>
        /// Reflexes exposes this list only as IEnumerable, so callers change it through the add and
        /// remove methods.
        /// </summary>
        private Property<List<ReflexThresholdTympanometry>> reflexesProperty;

        #endregion

        /// <summary>
        /// Built in CtorHelper; Serialize, Equals, GetHashCode and CreateStateSnapshot all depend
        /// on the properties registered with it.
        /// </summary>
        private PropertyFactory<ReflexGrowthTympanometry> propertyFactory;

        #region CTORs

        public ReflexGrowthTympanometry()
        {
            CtorHelper(new DelegateValueChooser<ReflexGrowthTympanometry>(null));
        }

        public ReflexGrowthTympanometry(ReflexGrowthTympanometry other)
            : base(other)
        {
            CtorHelper(new DelegateValueChooser<ReflexGrowthTympanometry>(
                           ArgumentUtil.VerifyMandatoryArgument(other, "other")));
        }

        public ReflexGrowthTympanometry(IObjectSource objectSource)
            : base(objectSource)
        {
            CtorHelper(new DeserializerValueChooser<ReflexGrowthTympanometry>(
                           ArgumentUtil.VerifyMandatoryArgument(objectSource, "objectSource")));
        }

        private void CtorHelper(IValueChooser<ReflexGrowthTympanometry> initialValueChooser)
        {
            // The factory must exist before CreateProperty runs, and it is given
            // OnPropertyChangedEvent so property changes raise events.
            propertyFactory = new PropertyFactory<ReflexGrowthTympanometry>(OnPropertyChangedEvent);

            // The cast selects the base overload, so base properties are initialized before the
            // reflexes property is created.
            CtorHelper((IValueChooser<ReflexTympanometry>)initialValueChooser); // Explicitly call the base CTOR helper

            propertyFactory.CreateProperty(ReflexesPropertyName,
                                            out reflexesProperty,
                                            initialValueChooser.Choose(x => x.Reflexes));
        }
        #endregion

        public override bool IsEmpty
        {
            // Emptiness depends only on the reflex count, not on any base fields.
            get { return reflexesProperty.Value.Count < 1; }
        }

        public IEnumerable<ReflexThresholdTympanometry> Reflexes
        {
            get { return reflexesProperty.Value; }
        }

        public override string TestDescription
        {
            get { return string.Format(Resources.TestDescriptionPhrase, ProbeTone); }
        }

        public static IComparer<ReflexGrowthTympanometry> EntityIdComparer
        {
            get { return new ReflexComparer<ReflexGrowthTympanometry>(); }
        }

        private void UpdateProperties()
        {
            // Without this guard, indexing element 0 of an empty list would throw; the copied
            // fields then keep their previous values.
            if (reflexesProperty.Value.Count < 1)
                return;

            // Only element 0 is read, so after adding reflexes A then B the fields still come from
            // A.
            StimulusEarStatus = reflexesProperty.Value[0].StimulusEarStatus;
            Activator = reflexesProperty.Value[0].Activator;

            Ear = reflexesProperty.Value[0].Ear;
            ProbeTone = reflexesProperty.Value[0].ProbeTone;
            OriginatingDevice = reflexesProperty.Value[0].OriginatingDevice;
            InstrumentSerialNumber = reflexesProperty.Value[0].InstrumentSerialNumber;
            Timebase = reflexesProperty.Value[0].Timebase;

            // If no reflex is marked, SelectedTrace and SelectedAmplitude are left unchanged; if
            // the marked one has no traces, the trace becomes null and the amplitude NaN.
            ReflexThresholdTympanometry selected = reflexesProperty.Value.FirstOrDefault(x => x.Marked);
            if (selected != null)
            {
                Trace selectedTrace = selected.Traces.FirstOrDefault();
                SelectedTrace = selectedTrace;
                SelectedAmplitude = selectedTrace != null ? selectedTrace.Amplitude : (double?)Double.NaN;
            }
        }

        public void AddReflex(ReflexThresholdTympanometry reflex)
        {
            // List.Add accepts duplicates and does not check them.
            reflexesProperty.Value.Add(reflex);

            UpdateProperties();
        }

        public void AddReflexes(IEnumerable<ReflexThresholdTympanometry> reflexs)
        {
            reflexesProperty.Value.AddRange(reflexs);

            UpdateProperties();
        }

        public void RemoveReflex(ReflexThresholdTympanometry reflex)
        {
            // Removes the first equal occurrence; removing the first reflex makes the next one the
            // source for the copied fields.
            reflexesProperty.Value.Remove(reflex);

            UpdateProperties();
        }

        public void RemoveAllReflexes()
        {
            // After this, IsEmpty reports true.
            reflexesProperty.Value.Clear();
        }

        public override bool IsSameKind(IKind other)
        {
            // Both the exact type check and the base kind check must pass.
            return other is ReflexGrowthTympanometry && base.IsSameKind(other);
        }

        public override ITest Clone()
        {
            return new ReflexGrowthTympanometry(this);
        }

        public override void Serialize(ISerializer serializer)
        {
            // A null serializer makes the call write nothing.
            if (serializer == null)
                return;

            base.Serialize(serializer);

            propertyFactory.Serialize(serializer);

            // The name and version are set after the base and factory data have been written.
            serializer.Name = Moniker;
            SerializableUtil.WriteVersion(serializer, VersionValue);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
                return true;

            var that = obj as ReflexGrowthTympanometry;
            // Equality needs both the base comparison and equal factories; GetHashCode combines
            // the same two parts.
            return that != null && ((base.Equals(obj) && Equals(propertyFactory, that.propertyFactory)));
        }

        public override string ToString()
        {
            Type thisType = typeof(ReflexGrowthTympanometry);
            return string.Format("{0}: Entity Id = {1}", thisType.Name, EntityId);
        }

        public override int GetHashCode()
        {
            return ObjectUtil.CalculateHashCode(base.GetHashCode(), propertyFactory);
        }

        public override string CreateStateSnapshot()
        {
            return base.ToString() + ", " + propertyFactory;
        }

        private class EntityIdComparerImpl : IComparer<ReflexGrowthTympanometry>
        {
            /// <summary>
            /// Nulls sort before any instance, and two nulls are equal; otherwise the order follows
            /// EntityId.
            /// </summary>
            public int Compare(ReflexGrowthTympanometry x, ReflexGrowthTympanometry y)
            {
                if (x == null && y == null) return 0;

                if (x == null) return -1;

                if (y == null) return 1;

                return x.EntityId.CompareTo(y.EntityId);
            }
        }
    }

    /// <summary>
    /// EntityIdComparer returns a new instance of this on each access; it orders by EntityId with
    /// nulls first.
    /// </summary>
    public class ReflexComparer<T> : IComparer<T> where T : ReflexTympanometry
    {
        public int Compare(T x, T y)
        {
            if (x == null && y == null) return 0;

            if (x == null) return -1;

            if (y == null) return 1;

            return x.EntityId.CompareTo(y.EntityId);
        }
    }
}
