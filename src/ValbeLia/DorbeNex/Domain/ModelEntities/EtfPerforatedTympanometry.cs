/*
 * Holds one tympanometry test record: a timebase, a maximum pressure, three sets of open/close
 * times and pressures, a cursor position and a list of XY pairs. Each value lives in a property
 * created through one PropertyFactory. The three constructors all go through CtorHelper with a
 * value chooser that seeds each property: from no source instance, from another instance, or from
 * stored data, with the deserializer chosen by the stored version string. Equality, hashing,
 * serialization and state snapshots combine the base class result with the factory's. Versions 1.0
 * and 1.1 are upgraded on load by choosers that apply a stored Y axis scale after construction.
 */
namespace ValbeLia.DorbeNex.Domain.ModelEntities
{
    using System;
    using System.Collections.Generic;
    using System.Linq.Expressions;

    using ValbeLia.IxtadorCore.Domain.Model;
    using ValbeLia.IxtadorCore.Framework;
    using ValbeLia.IxtadorCore.Framework.Property;
    using ValbeLia.IxtadorCore.Util;
    using ValbeLia.DorbeNex.Domain.Model;
    using ValbeLia.DorbeNex.Properties;

    public class EtfPerforatedTympanometry : Tympanometry, IEtfPerforatedTympanometry
    {
        /// <summary>
        /// Written as the serializer name in Serialize and passed to every version-mismatch
        /// FrameworkException in this file.
        /// </summary>
        public const string Moniker = "EtfPerforatedTympanometry";
        /// <summary>
        /// Current format version, written by Serialize and compared first in CreateValueChooser;
        /// data carrying any other unrecognised version is rejected.
        /// </summary>
        private const string VersionValue = "1.2";
        /// <summary>
        /// These names are filled by the static constructor from lambda expressions. It runs before
        /// any instance constructor, so the names are set before CtorHelper uses them as property
        /// keys.
        /// </summary>
        public static readonly string TimeBasePropertyName;
        public static readonly string MaximumPressurePropertyName;
        public static readonly string OpenTime1PropertyName;
        public static readonly string CloseTime1PropertyName;
        public static readonly string OpenPressure1PropertyName;
        public static readonly string ClosePressure1PropertyName;
        public static readonly string OpenTime2PropertyName;
        public static readonly string CloseTime2PropertyName;
        public static readonly string OpenPressure2PropertyName;
        public static readonly string ClosePressure2PropertyName;
        public static readonly string OpenTime3PropertyName;
        public static readonly string CloseTime3PropertyName;
        public static readonly string OpenPressure3PropertyName;
        public static readonly string ClosePressure3PropertyName;
        public static readonly string CursorXValuePropertyName;
        public static readonly string CursorYValuePropertyName;
        public static readonly string XyPairsPropertyName;

        /// <summary>
        /// Owns every property below except the tick counts. It is created first in CtorHelper with
        /// OnPropertyChangedEvent as its callback, and Equals, GetHashCode, Serialize,
        /// CreateStateSnapshot and the loading constructor all delegate to it.
        /// </summary>
        private PropertyFactory<EtfPerforatedTympanometry> propertyFactory;
        private Property<Millisecond> timebaseProperty;
        private Property<Pressure> maximumPressureProperty;
        private Property<Millisecond> openTime1Property;
        private Property<Millisecond> closeTime1Property;
        private Property<Pressure> openPressure1Property;
        private Property<Pressure> closePressure1Property;
        private Property<Millisecond> openTime2Property;
        private Property<Millisecond> closeTime2Property;
        private Property<Pressure> openPressure2Property;
        private Property<Pressure> closePressure2Property;
        private Property<Millisecond> openTime3Property;
        private Property<Millisecond> closeTime3Property;
        private Property<Pressure> openPressure3Property;
        private Property<Pressure> closePressure3Property;
        private Property<Millisecond> cursorXValueProperty;
        private Property<Pressure> cursorYValueProperty;
        private Property<List<XyPair>> xyPairsProperty;

        /// <summary>
        /// Working list that Add appends to. XyPairs reads the property value instead, which Add
        /// replaces with ObjectUtil.Clone of this list after each change.
        /// </summary>
        private List<XyPair> xyPairs;

        /// <summary>
        /// New instance: the chooser is built over a null source instance, so the initial values
        /// come from whatever that chooser yields without a source.
        /// </summary>
        public EtfPerforatedTympanometry()
        {
            this.CtorHelper(new DelegateValueChooser<EtfPerforatedTympanometry>(null));
        }

        /// <summary>
        /// Copy constructor: the base copies its own state, then each property here is seeded from
        /// the matching property of other through the chooser.
        /// </summary>
        public EtfPerforatedTympanometry(EtfPerforatedTympanometry other)
            : base(other)
        {
            EtfPerforatedTympanometry perf = ArgumentUtil.VerifyMandatoryArgument(other, "other");
            this.CtorHelper(new DelegateValueChooser<EtfPerforatedTympanometry>(perf));
        }

        /// <summary>
        /// Loading constructor. OnCompletion runs only after CtorHelper has built every property,
        /// so an upgrader can adjust the finished object. The final ResetIsChanged makes loaded
        /// values not count as changes.
        /// </summary>
        public EtfPerforatedTympanometry(IObjectSource objectSource)
            : base(objectSource)
        {
            IObjectSource os = ArgumentUtil.VerifyMandatoryArgument(objectSource, "objectSource");
            DeserializerValueChooser<EtfPerforatedTympanometry> deserializerValueChooser = CreateValueChooser(os);
            this.CtorHelper(deserializerValueChooser);
            deserializerValueChooser.OnCompletion(this);
            this.propertyFactory.ResetIsChanged();
        }

        /// <summary>
        /// The factory must exist before any CreateProperty call. Each call pairs a static name
        /// with its backing field and an initial value that the chooser picks using a lambda naming
        /// the same property.
        /// </summary>
        private void CtorHelper(IValueChooser<EtfPerforatedTympanometry> initialTympanometryValueChooser)
        {
            this.propertyFactory = new PropertyFactory<EtfPerforatedTympanometry>(this.OnPropertyChangedEvent);

            this.propertyFactory.CreateProperty(
                TimeBasePropertyName,
                out this.timebaseProperty,
                initialTympanometryValueChooser.Choose(x => x.Timebase));

            this.propertyFactory.CreateProperty(
                MaximumPressurePropertyName,
                out this.maximumPressureProperty,
                initialTympanometryValueChooser.Choose(x => x.MaximumPressure));

            this.propertyFactory.CreateProperty(
                OpenTime1PropertyName,
                out this.openTime1Property,
                initialTympanometryValueChooser.Choose(x => x.OpenTime1));

            this.propertyFactory.CreateProperty(
                CloseTime1PropertyName,
                out this.closeTime1Property,
                initialTympanometryValueChooser.Choose(x => x.CloseTime1));

            this.propertyFactory.CreateProperty(
                OpenPressure1PropertyName,
                out this.openPressure1Property,
                initialTympanometryValueChooser.Choose(x => x.OpenPressure1));

            this.propertyFactory.CreateProperty(
                ClosePressure1PropertyName,
                out this.closePressure1Property,
                initialTympanometryValueChooser.Choose(x => x.ClosePressure1));

            this.propertyFactory.CreateProperty(
                OpenTime2PropertyName,
                out this.openTime2Property,
                initialTympanometryValueChooser.Choose(x => x.OpenTime2));

            this.propertyFactory.CreateProperty(
                CloseTime2PropertyName,
                out this.closeTime2Property,
                initialTympanometryValueChooser.Choose(x => x.CloseTime2));

            this.propertyFactory.CreateProperty(
                OpenPressure2PropertyName,
                out this.openPressure2Property,
                initialTympanometryValueChooser.Choose(x => x.OpenPressure2));

            this.propertyFactory.CreateProperty(
                ClosePressure2PropertyName,
                out this.closePressure2Property,
                initialTympanometryValueChooser.Choose(x => x.ClosePressure2));

            this.propertyFactory.CreateProperty(
                OpenTime3PropertyName,
                out this.openTime3Property,
                initialTympanometryValueChooser.Choose(x => x.OpenTime3));

            this.propertyFactory.CreateProperty(
                CloseTime3PropertyName,
                out this.closeTime3Property,
                initialTympanometryValueChooser.Choose(x => x.CloseTime3));

            this.propertyFactory.CreateProperty(
                OpenPressure3PropertyName,
                out this.openPressure3Property,
                initialTympanometryValueChooser.Choose(x => x.OpenPressure3));

            this.propertyFactory.CreateProperty(
                ClosePressure3PropertyName,
                out this.closePressure3Property,
                initialTympanometryValueChooser.Choose(x => x.ClosePressure3));

            this.propertyFactory.CreateProperty(
                CursorXValuePropertyName,
                out this.cursorXValueProperty,
                initialTympanometryValueChooser.Choose(x => x.CursorXValue));

            this.propertyFactory.CreateProperty(
                CursorYValuePropertyName,
                out this.cursorYValueProperty,
                initialTympanometryValueChooser.Choose(x => x.CursorYValue));

            // The generic Choose overload is used for the list-typed property.
            this.propertyFactory.CreateProperty(
                XyPairsPropertyName,
                out this.xyPairsProperty,
                initialTympanometryValueChooser.Choose<XyPair>(x => x.XyPairs));

            // A null stored list becomes an empty working list, so Add never appends to null.
            this.xyPairs = this.xyPairsProperty.Value == null ? new List<XyPair>() : ObjectUtil.Clone(this.xyPairsProperty.Value);
        }

        #region IEtfTest Members; IEtfPerforatedTympanometry Members

        /// <summary>
        /// Always reports the test as non-empty, whatever its values.
        /// </summary>
        public override bool IsEmpty
        {
            get { return false; }
        }

        public Millisecond Timebase
        {
            get { return this.timebaseProperty.Value; }
            set { this.timebaseProperty.Value = value; }
        }

        public Pressure MaximumPressure
        {
            get { return this.maximumPressureProperty.Value; }
            set { this.maximumPressureProperty.Value = value; }
        }

        public Millisecond OpenTime1
        {
            get { return this.openTime1Property.Value; }
            set { this.openTime1Property.Value = value; }
        }

        public Millisecond CloseTime1
        {
            get { return this.closeTime1Property.Value; }
            set { this.closeTime1Property.Value = value; }
        }

        public Pressure OpenPressure1
        {
            get { return this.openPressure1Property.Value; }
            set { this.openPressure1Property.Value = value; }
        }

        public Pressure ClosePressure1
        {
            get { return this.closePressure1Property.Value; }
            set { this.closePressure1Property.Value = value; }
        }

        public Millisecond OpenTime2
        {
            get { return this.openTime2Property.Value; }
            set { this.openTime2Property.Value = value; }
        }

        public Millisecond CloseTime2
        {
            get { return this.closeTime2Property.Value; }
            set { this.closeTime2Property.Value = value; }
        }

        public Pressure OpenPressure2
        {
            get { return this.openPressure2Property.Value; }
            set { this.openPressure2Property.Value = value; }
        }

        public Pressure ClosePressure2
        {
            get { return this.closePressure2Property.Value; }
            set { this.closePressure2Property.Value = value; }
        }

        public Millisecond OpenTime3
        {
            get { return this.openTime3Property.Value; }
            set { this.openTime3Property.Value = value; }
        }

        public Millisecond CloseTime3
        {
            get { return this.closeTime3Property.Value; }
            set { this.closeTime3Property.Value = value; }
        }

        public Pressure OpenPressure3
        {
            get { return this.openPressure3Property.Value; }
            set { this.openPressure3Property.Value = value; }
        }

        public Pressure ClosePressure3
        {
            get { return this.closePressure3Property.Value; }
            set { this.closePressure3Property.Value = value; }
        }

        public Millisecond CursorXValue
        {
            get
            {
                return this.cursorXValueProperty.Value;
            }

            set
            {
                this.cursorXValueProperty.Value = value;
            }
        }

        public Pressure CursorYValue
        {
            get
            {
                return this.cursorYValueProperty.Value;
            }

            set
            {
                this.cursorYValueProperty.Value = value;
            }
        }

        /// <summary>
        /// Read-only and returns the property value, not the working list. The pairs change only
        /// through the Add overloads.
        /// </summary>
        public IEnumerable<XyPair> XyPairs
        {
            get { return this.xyPairsProperty.Value; }
        }

        /// <summary>
        /// string.Format is given the resource phrase with no arguments, so the text is returned as
        /// stored.
        /// </summary>
        public override string TestDescription
        {
            get
            {
                return string.Format(Resources.EtfPerforatedTestDescriptionPhrase);
            }
        }

        /// <summary>
        /// Plain auto-properties outside propertyFactory. Serialize, Equals, GetHashCode and
        /// CreateStateSnapshot in this class do not include them.
        /// </summary>
        public int YAxisTickCount { get; set; }

        public int XAxisTickCount { get; set; }

        #endregion

        /// <summary>
        /// Used only by the static constructor to turn a property lambda into its name.
        /// </summary>
        private static string GetPropertyName(Expression<Func<EtfPerforatedTympanometry, object>> propertyExpression)
        {
            return TypeUtil.GetPropertyName(propertyExpression);
        }

        /// <summary>
        /// A null pair is ignored. Otherwise the pair is appended to the working list and the
        /// property is set to ObjectUtil.Clone of the whole list. For example, with 2 pairs stored,
        /// adding one sets the property to a clone of all 3.
        /// </summary>
        public void Add(XyPair pair)
        {
            if (pair == null)
            {
                return;
            }

            this.xyPairs.Add(pair);
            this.xyPairsProperty.Value = ObjectUtil.Clone(this.xyPairs);
        }

        /// <summary>
        /// A null sequence is ignored. All elements are appended as given, including any null
        /// entries, and the property is then set from the working list exactly as in the
        /// single-pair overload.
        /// </summary>
        public void Add(IEnumerable<XyPair> pairs)
        {
            if (pairs == null)
            {
                return;
            }

            this.xyPairs.AddRange(pairs);
            this.xyPairsProperty.Value = ObjectUtil.Clone(this.xyPairs);
        }

        /// <summary>
        /// Only another EtfPerforatedTympanometry can match, and the base class must also agree.
        /// </summary>
        public override bool IsSameKind(IKind other)
        {
            EtfPerforatedTympanometry otherTym = other as EtfPerforatedTympanometry;
            return otherTym != null && base.IsSameKind(other);
        }

        /// <summary>
        /// Goes through the copy constructor, so the clone is seeded from this instance's current
        /// property values.
        /// </summary>
        public override ITest Clone()
        {
            return new EtfPerforatedTympanometry(this);
        }

        /// <summary>
        /// A null serializer makes this return without writing anything.
        /// </summary>
        public override void Serialize(ISerializer serializer)
        {
            if (serializer == null)
            {
                return;
            }

            // Base state is written first, then every factory property, then the name and the
            // current version.
            base.Serialize(serializer);
            this.propertyFactory.Serialize(serializer);

            serializer.Name = Moniker;
            SerializableUtil.WriteVersion(serializer, VersionValue);
        }

        /// <summary>
        /// Besides reference identity, equal means the same type, equal base state and equal
        /// factory properties. The tick counts play no part.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            EtfPerforatedTympanometry other = obj as EtfPerforatedTympanometry;
            return other != null && base.Equals(obj) && this.propertyFactory.Equals(other.propertyFactory);
        }

        /// <summary>
        /// Shows only the type name and EntityId, not the measurement values.
        /// </summary>
        public override string ToString()
        {
            Type type = typeof(EtfPerforatedTympanometry);
            return string.Format("{0}: Entity Id = {1}", type.Name, this.EntityId);
        }

        /// <summary>
        /// Combines the same two parts that Equals compares, so instances that are equal give the
        /// same hash.
        /// </summary>
        public override int GetHashCode()
        {
            return ObjectUtil.CalculateHashCode(
                base.GetHashCode(), this.propertyFactory.GetHashCode());
        }

        /// <summary>
        /// The base snapshot and the factory's string form, joined by a comma.
        /// </summary>
        public override string CreateStateSnapshot()
        {
            return StringUtil.CommaSeparate(base.CreateStateSnapshot(), this.propertyFactory.ToString());
        }

        /// <summary>
        /// Picks the deserializer from the stored "Version" value: "1.2" reads directly, a missing
        /// value or "1.0" uses Version10ToVersion12, and "1.1" uses Version11ToVersion12. Any other
        /// value, for example "2.0", throws FrameworkException with NewerDataPhrase. Each
        /// upgrader's constructor then checks the version again with SerializableUtil.ReadVersion.
        /// </summary>
        private static DeserializerValueChooser<EtfPerforatedTympanometry> CreateValueChooser(IObjectSource objectSource)
        {
            string version;
            objectSource.Choose("Version", out version);

            if (version == VersionValue)
            {
                return new DeserializerValueChooser<EtfPerforatedTympanometry>(objectSource);
            }
            else if (version == null || "1.0" == version)
            {
                return new Version10ToVersion12(objectSource);
            }
            else if ("1.1" == version)
            {
                return new Version11ToVersion12(objectSource);
            }

            throw new FrameworkException(SerializableUtil.NewerDataPhrase, EtfPerforatedTympanometry.Moniker);
        }

        /// <summary>
        /// Must fill every name before instances exist, because CtorHelper passes these names to
        /// CreateProperty.
        /// </summary>
        static EtfPerforatedTympanometry()
        {
            TimeBasePropertyName = GetPropertyName(x => x.Timebase);
            MaximumPressurePropertyName = GetPropertyName(x => x.MaximumPressure);
            OpenTime1PropertyName = GetPropertyName(x => x.OpenTime1);
            CloseTime1PropertyName = GetPropertyName(x => x.CloseTime1);
            OpenPressure1PropertyName = GetPropertyName(x => x.OpenPressure1);
            ClosePressure1PropertyName = GetPropertyName(x => x.ClosePressure1);
            OpenTime2PropertyName = GetPropertyName(x => x.OpenTime2);
            CloseTime2PropertyName = GetPropertyName(x => x.CloseTime2);
            OpenPressure2PropertyName = GetPropertyName(x => x.OpenPressure2);
            ClosePressure2PropertyName = GetPropertyName(x => x.ClosePressure2);
            OpenTime3PropertyName = GetPropertyName(x => x.OpenTime3);
            CloseTime3PropertyName = GetPropertyName(x => x.CloseTime3);
            OpenPressure3PropertyName = GetPropertyName(x => x.OpenPressure3);
            ClosePressure3PropertyName = GetPropertyName(x => x.ClosePressure3);
            CursorXValuePropertyName = GetPropertyName(x => x.CursorXValue);
            CursorYValuePropertyName = GetPropertyName(x => x.CursorYValue);
            XyPairsPropertyName = GetPropertyName(x => x.XyPairs);
        }

        /// <summary>
        /// Reads 1.0 data through the base deserializer, then applies the stored Y axis scale once
        /// the object is built.
        /// </summary>
        private class Version10ToVersion12 : DeserializerValueChooser<EtfPerforatedTympanometry>
        {
            public const string OldVersionValue = "1.0";
            private readonly IObjectSource objectSource;

            public Version10ToVersion12(IObjectSource objectSource)
                : base(objectSource)
            {
                this.objectSource = ArgumentUtil.VerifyMandatoryArgument(objectSource, "objectSource");

                // The constructor throws unless SerializableUtil.ReadVersion returns exactly
                // "1.0", so this chooser cannot be used on data of another version.
                string version = SerializableUtil.ReadVersion(objectSource);
                if (version != OldVersionValue)
                {
                    throw new FrameworkException(SerializableUtil.NewerDataPhrase, EtfPerforatedTympanometry.Moniker);
                }
            }

            /// <summary>
            /// Runs from the loading constructor after every property exists. It reads
            /// "YAxisScale", passes it to SetYAxisScaleRange and calls ResetIsChanged so that this
            /// adjustment is not counted as a change.
            /// </summary>
            public override void OnCompletion(EtfPerforatedTympanometry etfPerf)
            {
                YAxisScale yAxisScale;
                this.objectSource.Choose("YAxisScale", out yAxisScale);

                etfPerf.SetYAxisScaleRange(yAxisScale);
                etfPerf.ResetIsChanged();
            }
        }

        /// <summary>
        /// Same handling as the 1.0 chooser, but it accepts only data whose version reads as "1.1".
        /// </summary>
        private class Version11ToVersion12 : DeserializerValueChooser<EtfPerforatedTympanometry>
        {
            public const string OldVersionValue = "1.1";
            private readonly IObjectSource objectSource;

            public Version11ToVersion12(IObjectSource objectSource)
                : base(objectSource)
            {
                this.objectSource = ArgumentUtil.VerifyMandatoryArgument(objectSource, "objectSource");

                // Throws FrameworkException unless SerializableUtil.ReadVersion returns exactly
                // "1.1".
                string version = SerializableUtil.ReadVersion(objectSource);
                if (version != OldVersionValue)
                {
                    throw new FrameworkException(SerializableUtil.NewerDataPhrase, EtfPerforatedTympanometry.Moniker);
                }
            }

            /// <summary>
            /// Applies the stored "YAxisScale" to the loaded object, then clears its changed state
            /// as the 1.0 chooser does.
            /// </summary>
            public override void OnCompletion(EtfPerforatedTympanometry etfPerf)
            {
                YAxisScale yAxisScale;
                this.objectSource.Choose("YAxisScale", out yAxisScale);

                etfPerf.SetYAxisScaleRange(yAxisScale);
                etfPerf.ResetIsChanged();
            }
        }
    }
}
