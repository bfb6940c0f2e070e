/*
 * Each reflex field is held in a Property object made by one PropertyFactory. The three
 * constructors start a new, copied or deserialized record, and each passes CtorHelper a different
 * value chooser, which supplies every initial value. Setters write through to the Property
 * objects, and changes are raised through OnPropertyChangedEvent. Traces and XY pairs are changed
 * only in private working lists, and after each change the matching property is given a fresh
 * clone. Serialization, equality and hashing each handle the base part first and then the
 * factory's properties.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using ValbeLia.IxtadorCore.Domain.Model;
using ValbeLia.IxtadorCore.Framework;
using ValbeLia.IxtadorCore.Framework.Property;
using ValbeLia.IxtadorCore.Util;
using ValbeLia.DorbeNex.Domain.Model;

namespace ValbeLia.DorbeNex.Domain.ModelEntities
{
    /// <summary>
    /// The base record for the reflex tests (threshold, decay and latency): the stimulus settings,
    /// the measured traces and the curve points. Each subclass decides which trace and amplitude
    /// are selected, and writes its own moniker and version.
    /// </summary>
    public abstract class ReflexTympanometry : Tympanometry
    {
        #region Constants
        /// <summary>
        /// Each name comes from its lambda through TypeUtil.GetPropertyName, and CtorHelper
        /// registers the matching property under that name, which is also the key the deserializing
        /// chooser reads.
        /// </summary>
        public static readonly string AutoSequencePropertyName = GetPropertyName(x => x.AutoSequence);
        public static readonly string TimebasePropertyName = GetPropertyName(x => x.Timebase);
        public static readonly string CursorXValuePropertyName = GetPropertyName(x => x.CursorXValue);
        public static readonly string CursorYPropertyName = GetPropertyName(x => x.CursorY);
        public static readonly string AdmittanceStatusPropertyName = GetPropertyName(x => x.AdmittanceStatus);
        public static readonly string StimulusEarStatusPropertyName = GetPropertyName(x => x.StimulusEarStatus);
        public static readonly string OnDurationPropertyName = GetPropertyName(x => x.OnDuration);
        public static readonly string ActivatorPropertyName = GetPropertyName(x => x.Activator);
        public static readonly string ClickRatePropertyName = GetPropertyName(x => x.ClickRate);
        public static readonly string PressurePropertyName = GetPropertyName(x => x.Pressure);
        public static readonly string IntensityUnitPropertyName = GetPropertyName(x => x.IntensityUnit);
        public static readonly string ReflexResultPropertyName = GetPropertyName(x => x.ReflexResult);
        public static readonly string TracesPropertyName = GetPropertyName(x => x.Traces);
        public static readonly string XyPairsPropertyName = GetPropertyName(x => x.XyPairs);
        /// <summary>
        /// These last two names are not passed to CreateProperty, so the factory holds no property
        /// for them.
        /// </summary>
        public static readonly string SelectedTracePropertyName = GetPropertyName(x => x.SelectedTrace);
        public static readonly string SelectedAmplitudePropertyName = GetPropertyName(x => x.SelectedAmplitude);
        #endregion

        #region Fields
        /// <summary>
        /// Every property below is created through this factory, and Serialize, Equals and
        /// GetHashCode go through it, so a new reflex property must be created here to be stored
        /// and compared.
        /// </summary>
        private PropertyFactory<ReflexTympanometry> propertyFactory;
        private Property<OnOff> autoSequenceProperty;
        private Property<Millisecond> timebaseProperty;
        private Property<Millisecond> cursorXValueProperty;
        private Property<double?> cursorYProperty;
        private Property<AdmittanceStatus> admittanceStatusProperty;
        private Property<StimulusEarStatus> stimulusEarStatusProperty;
        private Property<Millisecond> onDurationProperty;
        private Property<Stimulus> activatorProperty;
        private Property<double> clickRateProperty;
        private Property<Pressure> pressureProperty;
        private Property<IntensityUnit> intensityUnitProperty;
        private Property<ReflexTestResults> reflexResultProperty;
        private Property<List<Trace>> tracesProperty;
        private Property<List<XyPair>> xyPairsProperty;

        /// <summary>
        /// The working lists that Add and Remove change; the properties only ever receive clones of
        /// them.
        /// </summary>
        private List<Trace> traces;
        private List<XyPair> xyPairs;
        #endregion

        #region Ctors
        /// <summary>
        /// A new record, whose chooser is built without a source record.
        /// </summary>
        protected ReflexTympanometry()
        {
            CtorHelper(new DelegateValueChooser<ReflexTympanometry>());
        }

        /// <summary>
        /// Values are read from other through the chooser after the base copy, and the working
        /// lists are clones, so adding to the copy leaves other's working lists as they were.
        /// </summary>
        protected ReflexTympanometry(ReflexTympanometry other)
            : base(other)
        {
            CtorHelper(new DelegateValueChooser<ReflexTympanometry>(ArgumentUtil.VerifyMandatoryArgument(other, "other")));
        }

        /// <summary>
        /// The base part is read first, then the chooser reads each reflex value from objectSource
        /// by the names above.
        /// </summary>
        protected ReflexTympanometry(IObjectSource objectSource)
            : base(objectSource)
        {
            CtorHelper(new DeserializerValueChooser<ReflexTympanometry>(ArgumentUtil.VerifyMandatoryArgument(objectSource, "objectSource")));
        }

        /// <summary>
        /// Creates the shared reflex properties from the chooser. The traces and points are kept in
        /// working lists of their own, so the chooser's lists are never changed.
        /// </summary>
        protected void CtorHelper(IValueChooser<ReflexTympanometry> initialValueChooser)
        {
            // The factory is handed OnPropertyChangedEvent, so each property it creates reports
            // its changes through the base event.
            propertyFactory = new PropertyFactory<ReflexTympanometry>(OnPropertyChangedEvent);
            propertyFactory.CreateProperty(AutoSequencePropertyName, out autoSequenceProperty, initialValueChooser.Choose(x => x.AutoSequence));
            propertyFactory.CreateProperty(TimebasePropertyName, out timebaseProperty, initialValueChooser.Choose(x => x.Timebase));
            propertyFactory.CreateProperty(CursorXValuePropertyName, out cursorXValueProperty, initialValueChooser.Choose(x => x.CursorXValue));
            propertyFactory.CreateProperty(CursorYPropertyName, out cursorYProperty, initialValueChooser.Choose(x => x.CursorY));
            propertyFactory.CreateProperty(AdmittanceStatusPropertyName, out admittanceStatusProperty, initialValueChooser.Choose(x => x.AdmittanceStatus));
            propertyFactory.CreateProperty(StimulusEarStatusPropertyName, out stimulusEarStatusProperty, initialValueChooser.Choose(x => x.StimulusEarStatus));
            propertyFactory.CreateProperty(OnDurationPropertyName, out onDurationProperty, initialValueChooser.Choose(x => x.OnDuration));
            propertyFactory.CreateProperty(ActivatorPropertyName, out activatorProperty, initialValueChooser.Choose(x => x.Activator));
            propertyFactory.CreateProperty(ClickRatePropertyName, out clickRateProperty, initialValueChooser.Choose(x => x.ClickRate));
            propertyFactory.CreateProperty(PressurePropertyName, out pressureProperty, initialValueChooser.Choose(x => x.Pressure));
            propertyFactory.CreateProperty(IntensityUnitPropertyName, out intensityUnitProperty, initialValueChooser.Choose(x => x.IntensityUnit));
            propertyFactory.CreateProperty(ReflexResultPropertyName, out reflexResultProperty, initialValueChooser.Choose(x => x.ReflexResult));
            propertyFactory.CreateProperty(TracesPropertyName, out tracesProperty, initialValueChooser.Choose(x => x.Traces));
            propertyFactory.CreateProperty(XyPairsPropertyName, out xyPairsProperty, initialValueChooser.Choose(x => x.XyPairs));

            // A null stored list becomes an empty working list, so Add and Remove never meet null.
            // The property itself stays null, and Traces or XyPairs return null, until the first
            // change assigns a clone.
            traces = tracesProperty.Value == null ? new List<Trace>() : tracesProperty.Value.Clone();
            xyPairs = xyPairsProperty.Value == null ? new List<XyPair>() : xyPairsProperty.Value.Clone();
        }
        #endregion

        #region Accessors
        /// <summary>
        /// Each accessor only passes through to its Property, so setting a value is what raises the
        /// change notification.
        /// </summary>
        public OnOff AutoSequence
        {
            get { return autoSequenceProperty.Value; }
            set { autoSequenceProperty.Value = value; }
        }

        public Millisecond Timebase
        {
            get { return timebaseProperty.Value; }
            set { timebaseProperty.Value = value; }
        }

        public Millisecond CursorXValue
        {
            get { return cursorXValueProperty.Value; }
            set { cursorXValueProperty.Value = value; }
        }

        public double? CursorY
        {
            get { return cursorYProperty.Value; }
            set { cursorYProperty.Value = value; }
        }

        public AdmittanceStatus AdmittanceStatus
        {
            get { return admittanceStatusProperty.Value; }
            set { admittanceStatusProperty.Value = value; }
        }

        public StimulusEarStatus StimulusEarStatus
        {
            get { return stimulusEarStatusProperty.Value; }
            set { stimulusEarStatusProperty.Value = value; }
        }

        public Millisecond OnDuration
        {
            get { return onDurationProperty.Value; }
            set { onDurationProperty.Value = value; }
        }

        public Stimulus Activator
        {
            get { return activatorProperty.Value; }
            set { activatorProperty.Value = value; }
        }

        public double ClickRate
        {
            get { return clickRateProperty.Value; }
            set { clickRateProperty.Value = value; }
        }

        public Pressure Pressure
        {
            get { return pressureProperty.Value; }
            set { pressureProperty.Value = value; }
        }

        public IntensityUnit IntensityUnit
        {
            get { return intensityUnitProperty.Value; }
            set { intensityUnitProperty.Value = value; }
        }

        public ReflexTestResults ReflexResult
        {
            get { return reflexResultProperty.Value; }
            set { reflexResultProperty.Value = value; }
        }

        /// <summary>
        /// Returns the property's snapshot, not the working list: callers cannot add through it,
        /// and a snapshot they hold is not changed by later Add or Remove calls.
        /// </summary>
        public IEnumerable<Trace> Traces
        {
            get { return tracesProperty.Value; }
        }

        public IEnumerable<XyPair> XyPairs
        {
            get { return xyPairsProperty.Value; }
        }

        /// <summary>
        /// Derived by each subclass from its traces; it is never serialized or compared.
        /// </summary>
        public abstract Trace SelectedTrace { get; protected set; }

        public abstract double? SelectedAmplitude { get; protected set; }
        #endregion

        #region Trace and XyPair Methods
        /// <summary>
        /// The same trace object is not added twice. The property gets a fresh copy of the list, so
        /// each change is reported under TracesPropertyName.
        /// </summary>
        public bool Add(Trace trace)
        {
            // The check is by reference, so two distinct but equal Trace objects can both be
            // added, while the same object twice returns false.
            if (traces.Exists(x => ReferenceEquals(x, trace)))
            {
                return false;
            }

            traces.Add(trace);
            // A new clone is assigned each time, so the snapshot a caller got earlier from Traces
            // keeps its old contents.
            tracesProperty.Value = traces.Clone();
            return true;
        }

        public void Add(IEnumerable<Trace> newTraces)
        {
            // Unlike Add(Trace), there is no duplicate check here, and the property is reassigned
            // even when newTraces is empty; a null sequence throws from AddRange before anything
            // changes.
            traces.AddRange(newTraces);
            tracesProperty.Value = traces.Clone();
        }

        public bool Remove(Trace trace)
        {
            // List.Remove matches by Equals and removes only the first match, so it can take out
            // an equal trace that is a different object; on no match the property is left
            // untouched.
            var result = traces.Remove(trace);
            if (result)
            {
                tracesProperty.Value = traces.Clone();
            }

            return result;
        }

        /// <summary>
        /// Same rule as Add(Trace): the check is by reference, and each success gives the property
        /// a new clone.
        /// </summary>
        public bool Add(XyPair xyPair)
        {
            if (xyPairs.Exists(x => ReferenceEquals(x, xyPair)))
            {
                return false;
            }

            xyPairs.Add(xyPair);
            xyPairsProperty.Value = xyPairs.Clone();
            return true;
        }

        /// <summary>
        /// As with traces, no duplicate check is made, and a null sequence throws before anything
        /// changes.
        /// </summary>
        public void Add(IEnumerable<XyPair> newXyPairs)
        {
            xyPairs.AddRange(newXyPairs);
            xyPairsProperty.Value = xyPairs.Clone();
        }

        /// <summary>
        /// Matches by Equals, removes only the first equal pair, and reassigns the property only
        /// when something was removed.
        /// </summary>
        public bool Remove(XyPair xyPair)
        {
            var result = xyPairs.Remove(xyPair);
            if (result)
            {
                xyPairsProperty.Value = xyPairs.Clone();
            }

            return result;
        }
        #endregion

        /// <summary>
        /// Fixes the lambda's parameter type to ReflexTympanometry, so the names above can be
        /// written as x =&gt; x.Member.
        /// </summary>
        private static string GetPropertyName(Expression<Func<ReflexTympanometry, object>> propertyExpression)
        {
            return TypeUtil.GetPropertyName(propertyExpression);
        }

        #region Implementation of ISerializable
        /// <summary>
        /// The base part is written first, then the reflex properties. Subclasses set the name and
        /// version.
        /// </summary>
        public override void Serialize(ISerializer serializer)
        {
            // A null serializer writes nothing and raises no error.
            if (serializer == null)
            {
                return;
            }

            base.Serialize(serializer);
            propertyFactory.Serialize(serializer);
        }
        #endregion

        #region Equals, HashCode
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            var other = obj as ReflexTympanometry;
            // The traces and XY pairs are compared only through their properties in the factory,
            // which Add and Remove keep in step with the working lists.
            return other != null && base.Equals(obj) && propertyFactory.Equals(other.propertyFactory);
        }

        public override int GetHashCode()
        {
            // Combines the same two parts that Equals compares, the base part and the factory.
            return ObjectUtil.CalculateHashCode(base.GetHashCode(), propertyFactory);
        }
        #endregion

        #region Implementation of IKind
        /// <summary>
        /// Only another reflex record can be the same kind; the base rule (same ear and probe
        /// tone) then applies.
        /// </summary>
        public override bool IsSameKind(IKind other)
        {
            // The type test comes first, so the base rule is applied only when other is also a
            // reflex record.
            return other is ReflexTympanometry && base.IsSameKind(other);
        }
        #endregion
    }
}
