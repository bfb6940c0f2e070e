using System;
using System.Linq;

using ValbeLia.Instruments.Legacy.Messages;
using ValbeLia.Instruments.Legacy.Messages.Encoders;
using ValbeLia.Instruments.Audiometers.Beldevia.Messages;
using ValbeLia.Instruments.Audiometers.Beldevia.Messages.Input;

using ValbeLia.IxtadorAudiometry.Domain.Model;
using ValbeLia.IxtadorCore.Util;
using ValbeLia.IxtadorCore.Domain.Model;

using ValbeLia.IxtadorCore.Framework.Constraints;

namespace ValbeLia.Instruments.Audiometers.Beldevia.Messages.Output
{
    public class ShortDataMessage : Message
    {
        #region Other instance methods

        /// <summary>
        /// The base header, built with record type 5, is written before any data field. Keep that
        /// order, because the fields follow the header in the same output.
        /// </summary>
        public override void Encode(System.IO.TextWriter textWriter) 
        {
            // The base class writes its part first, so the record type always comes ahead of the
            // field data.
            base.Encode(textWriter);

            // Every field created in the constructor is written through the factory. A field that
            // is never passed to Create does not appear in the output.
            this.fieldFactory.Encode(textWriter);
        }

        #endregion Other instance methods 
        
        #region Instance constructors and fields

        /// <summary>
        /// The order of the Create calls below sets the order in which the factory holds the
        /// fields. Keep new or moved fields in record sequence, because the device reads the
        /// message by position.
        /// </summary>
        public ShortDataMessage()
            : base(RecordTypeValue)
        {
            // Each message gets its own factory, so fields and their values are never shared
            // between instances.
            this.fieldFactory = new ValbeLia.Instruments.Audiometers.Beldevia.Messages.Ixtador61OutputFieldFactory ();

            // Every domain field pairs an encoder with a constraint and a default. All three come
            // from the same encoder table, so a value outside the table is rejected before
            // encoding.
            this.fieldFactory.Create(
                ref this.testTypeField,
                TestTypeEncoder.Instance,
                TestTypeConstraint,
                TestTypeDefaultValue);

            this.fieldFactory.Create(
                ref this.channel1StimulusField,
                StimulusEncoder.Instance,
                StimulusConstraint,
                StimulusDefaultValue);

            // This is a one-character filler that must stay exactly "0". Zero0Constraint accepts
            // no other text, including an empty string.
            this.fieldFactory.Create(
                ref this.zero0Field, 
                1,
                ShortDataMessage.Zero0FixedValue, 
                Zero0Constraint);

            this.fieldFactory.Create(
                ref this.sisiField,
                SisiEncoder.Instance,
                SisiConstraint,
                SisiDefaultValue);

            this.fieldFactory.Create(
                ref this.timingField,
                TimingEncoder.Instance,
                TimingConstraint,
                TimingDefaultValue);

            // This is a two-character filler. Zero00Constraint accepts only "00", so "0" or "000"
            // fails.
            this.fieldFactory.Create(
                ref this.zero1Field, 
                2,
                ShortDataMessage.Zero00FixedValue, 
                Zero00Constraint);

            this.fieldFactory.Create(
                ref this.channel2StimulusField,
                StimulusEncoder.Instance,
                StimulusConstraint,
                StimulusDefaultValue);

            this.fieldFactory.Create(
                ref this.transducerTypeField,
                TransducerAssignmentEncoder.Instance,
                TransducerAssignmentConstraint,
                TransducerAssignmentDefaultValue);

            this.fieldFactory.Create(
                ref this.outputRoutingField,
                OutputRoutingAssignmentEncoder.Instance,
                OutputRoutingAssignmentConstraint,
                OutputRoutingAssignmentDefaultValue);
                
            this.fieldFactory.Create(
                ref this.subjectResponseField,
                SubjectResponseEncoder.Instance,
                SubjectResponseConstraint,
                SubjectResponseDefaultValue);

            // Flag fields compare by equality and start as Off, so a fresh message sends every
            // flag as Off until a property sets it.
            this.fieldFactory.Create(
                ref this.fmField,
                compareEquality: true,
                defaultValue: OnOff.Off);

            this.fieldFactory.Create(
                ref this.interlockField,
                compareEquality: true,
                defaultValue: OnOff.Off);

            this.fieldFactory.Create(
                ref this.trackingField,
                compareEquality: true,
                defaultValue: OnOff.Off);

            // This second "00" filler uses the same constraint as zero1Field. Both must keep a
            // width of 2 to match "00".
            this.fieldFactory.Create(
                ref this.zero2Field, 
                2,
                ShortDataMessage.Zero00FixedValue, 
                Zero00Constraint);

            this.fieldFactory.Create(
                ref this.hearingLevelStepSizeField,
                StepSizeEncoder.Instance,
                HearingLevelStepSizeConstraint,
                HearingLevelStepSizeDefaultValue);

            // Four characters, a range of -20 to 100 inclusive, and a scale factor of 0.1. A value
            // below -20 or above 100 is rejected rather than clipped.
            this.fieldFactory.Create(
                ref this.channel1HearingLevelField,
                4,
                minimumInclusiveValue: -20d,
                maximumInclusiveValue: 100d,
                scaleFactor: 0.1);

            this.fieldFactory.Create(
                ref this.channel1InterruptField,
                compareEquality: true,
                defaultValue: OnOff.Off);
                                
            // This uses the same width, range and scale as channel 1, so both channels accept the
            // same hearing-level values.
            this.fieldFactory.Create(
                ref this.channel2HearingLevelField,
                4,
                minimumInclusiveValue: -20d,
                maximumInclusiveValue: 100d,
                scaleFactor: 0.1);

            this.fieldFactory.Create(
                ref this.channel2InterruptField,
                compareEquality: true,
                defaultValue: OnOff.Off);

            // Five characters hold up to 99999, so the maximum of 20000 fits. The minimum is 125,
            // so 0 is not a valid frequency here.
            this.fieldFactory.Create(
                ref this.frequencyDisplayField,
                5,
                minimumInclusiveValue: 125,
                maximumInclusiveValue: 20000);

            // The range is 0 to 12000. Five digits are enough for the largest value, 12000.
            this.fieldFactory.Create(
                ref this.timerValueField,
                5,
                minimumInclusiveValue: 0,
                maximumInclusiveValue: 12000);

            // Three characters fit the maximum of 100, which is the widest value in the 0 to 100
            // range.
            this.fieldFactory.Create(
                ref this.scorerNumberCorrectField,
                3,
                minimumInclusiveValue: 0,
                maximumInclusiveValue: 100);

            // This has the same width and range as the correct count. The constraint checks each
            // field alone and does not compare the correct count against the total.
            this.fieldFactory.Create(
                ref this.scorerTotalField,
                3,
                minimumInclusiveValue: 0,
                maximumInclusiveValue: 100);
        }

        /// <summary>
        /// This factory owns creation and encoding of all fields below. Every Field is assigned
        /// through a ref argument inside the constructor, which is the only place a readonly field
        /// can be set.
        /// </summary>
        private readonly ValbeLia.Instruments.Audiometers.Beldevia.Messages.Ixtador61OutputFieldFactory fieldFactory;

        private readonly Field<TestType> testTypeField;
        private readonly Field<Stimulus> channel1StimulusField;
        private readonly Field<string> zero0Field;
        private readonly Field<Decibel> sisiField;
        private readonly Field<Timing> timingField;
        private readonly Field<string> zero1Field;
        private readonly Field<Stimulus> channel2StimulusField;
        private readonly Field<ChannelAssignments<Transducer>> transducerTypeField;
        private readonly Field<ChannelAssignments<Routing>> outputRoutingField;
        private readonly Field<SubjectResponse> subjectResponseField;
        private readonly Field<OnOff> fmField;
        private readonly Field<OnOff> interlockField;
        private readonly Field<OnOff> trackingField;
        private readonly Field<string> zero2Field;
        private readonly Field<Decibel> hearingLevelStepSizeField;
        private readonly Field<double> channel1HearingLevelField;
        private readonly Field<OnOff> channel1InterruptField;
        private readonly Field<double> channel2HearingLevelField;
        private readonly Field<OnOff> channel2InterruptField;
        private readonly Field<int> frequencyDisplayField;
        private readonly Field<int> timerValueField;
        private readonly Field<int> scorerNumberCorrectField;
        private readonly Field<int> scorerTotalField;
        
        #endregion Instance constructors and fields

        #region Instance properties

        /// <summary>
        /// Each property passes straight through to its Field. Setting it runs that field's
        /// constraint, so an out-of-table value fails at assignment rather than at Encode.
        /// </summary>
        public Stimulus Channel1Stimulus
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return this.channel1StimulusField.Value; }
            set { this.channel1StimulusField.Value = value; }
        }

        public Decibel Sisi
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return this.sisiField.Value; }
            set { this.sisiField.Value = value; }
        }

        public Timing Timing
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return this.timingField.Value; }
            set { this.timingField.Value = value; }
        }

        public Stimulus Channel2Stimulus
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return this.channel2StimulusField.Value; }
            set { this.channel2StimulusField.Value = value; }
        }

        public ChannelAssignments<Transducer> TransducerType
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return this.transducerTypeField.Value; }
            set { this.transducerTypeField.Value = value; }
        }

        public ChannelAssignments<Routing> OutputRouting
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return this.outputRoutingField.Value; }
            set { this.outputRoutingField.Value = value; }
        }

        public SubjectResponse SubjectResponse
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return this.subjectResponseField.Value; }
            set { this.subjectResponseField.Value = value; }
        }

        public OnOff Fm
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return this.fmField.Value; }
            set { this.fmField.Value = value; }
        }

        public OnOff Interlock
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return this.interlockField.Value; }
            set { this.interlockField.Value = value; }
        }
                    
        public OnOff Tracking
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return this.trackingField.Value; }
            set { this.trackingField.Value = value; }
        }
    
        public Decibel HearingLevelStepSize
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return this.hearingLevelStepSizeField.Value; }
            set { this.hearingLevelStepSizeField.Value = value; }
        }

        /// <summary>
        /// The stored value is a double. The getter wraps it in a new Decibel each time, so callers
        /// never hold the stored instance.
        /// </summary>
        public Decibel Channel1HearingLevel
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return new Decibel(this.channel1HearingLevelField.Value); }
            set { this.channel1HearingLevelField.Value = new Decibel(value); }
        }

        public OnOff Channel1Interrupt
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return this.channel1InterruptField.Value; }
            set { this.channel1InterruptField.Value = value; }
        }

        /// <summary>
        /// This is the channel 2 counterpart, backed by channel2HearingLevelField, with the same
        /// range and scale.
        /// </summary>
        public Decibel Channel2HearingLevel
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return new Decibel(this.channel2HearingLevelField.Value); }
            set { this.channel2HearingLevelField.Value = new Decibel(value); }
        }

        public OnOff Channel2Interrupt
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return this.channel2InterruptField.Value; }
            set { this.channel2InterruptField.Value = value; }
        }

        public int FrequencyDisplay
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return this.frequencyDisplayField.Value; }
            set { this.frequencyDisplayField.Value = value; }
        }

        public int TimerValue
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return this.timerValueField.Value; }
            set { this.timerValueField.Value = value; }
        }

        public int ScorerNumberCorrect
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return this.scorerNumberCorrectField.Value; }
            set { this.scorerNumberCorrectField.Value = value; }
        }

        public int ScorerTotal
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return this.scorerTotalField.Value; }
            set { this.scorerTotalField.Value = value; }
        }

        #endregion Instance properties

        #region Nested types

        /// <summary>Domain encoder. Encodes character <c>2</c> as <see cref="DomainValue.Sisi1Decibel"/>, <c>3</c> as 
        /// <see cref="DomainValue.Sisi2Decibels"/>, <c>5</c> as <see cref="DomainValue.Sisi5Decibels"/>, and 
        /// <b><c>0</c></b> as <see langword="null"/>.
        /// </summary>
        public sealed class SisiEncoder : OneCharEncoder<Decibel>
        {
            /// <summary>
            /// The '0' entry is added first, so DomainValues.First() is null and SisiDefaultValue
            /// is null. If another entry moves to the top, the default changes with it.
            /// </summary>
            private SisiEncoder() 
            {
                // The '0' character stands for "no step".
                this.Add('0', null);
                this.Add('2', new Decibel(1d));
                this.Add('3', new Decibel(2d));
                this.Add('5', new Decibel(5d));
            }

            /// <summary>
            /// This is a single shared instance. The constructor is private, so the table is built
            /// once.
            /// </summary>
            public static readonly SisiEncoder Instance = new SisiEncoder();
        }

        /// <summary>Domain encoder. Encodes character <c>0</c> as <see cref="TestType.PureToneLowFrequency"/>, <c>1</c> as 
        /// <see cref="DomainValue.Speech"/>, <c>2</c> as <see cref="DomainValue.Sisi"/>, and <b><c>3</c></b> as 
        /// <see cref="DomainValue.Alternate"/>.
        /// </summary>
        public sealed class TestTypeEncoder : OneCharEncoder<TestType>
        {
            private TestTypeEncoder() 
            {
                // The first entry added becomes the default test type through
                // DomainValues.First().
                this.Add('0', TestType.PureToneLowFrequency);
                this.Add('1', TestType.Speech);
                this.Add('2', TestType.Sisi);
                this.Add('3', TestType.Alternate);
            }

            public static readonly TestTypeEncoder Instance = new TestTypeEncoder();
        }

        /// <summary>Domain encoder. Encodes character <c>1</c> as <see cref="Stimulus.Tone"/>, <c>2</c> as 
        /// <see cref="Stimulus.NarrowbandNoise"/>, <c>3</c> as <see cref="Stimulus.WhiteNoise"/>, <c>4</c> as 
        /// <see cref="Stimulus.SpeechNoise"/>, <c>5</c> as <see cref="Stimulus.Mic"/>, <c>6</c> as <see cref="Stimulus.ExtA"/>, 
        /// and <b><c>7</c></b> as <see cref="Stimulus.ExtB"/> respectively. 
        /// </summary>                                         
        public sealed class StimulusEncoder : OneCharEncoder<Stimulus>
        {
            public StimulusEncoder() 
            {
                // Tone is added first, so both stimulus channels default to Tone.
                this.Add('1', Stimulus.Tone);
                this.Add('2', Stimulus.NarrowbandNoise);
                this.Add('3', Stimulus.WhiteNoise);
                this.Add('4', Stimulus.SpeechNoise);
                this.Add('5', Stimulus.Mic);
                this.Add('6', Stimulus.ExtA);
                this.Add('7', Stimulus.ExtB);
            }

            public static readonly StimulusEncoder Instance = new StimulusEncoder();
        }

        /// <summary>Domain encoder. Encodes character <c>0</c> as <see cref="DomainValue.Steady"/> and <b><c>2</c></b> as 
        /// <see cref="DomainValue.Pulsed"/>.
        /// </summary>     
        public sealed class TimingEncoder : OneCharEncoder<Timing>
        {
            private TimingEncoder() 
            {
                // Steady is first, so it is the default. Only '0' and '2' are valid characters;
                // '1' has no entry.
                this.Add('0', Timing.Steady);
                this.Add('2', Timing.Pulsed);
            }

            public static readonly TimingEncoder Instance = new TimingEncoder();
        }

        /// <summary>Domain encoder. Encodes character <c>1</c> as both <see cref="DomainValue.Bone"/>, <c>2</c> as both 
        /// <see cref="DomainValue.Speaker"/>, <c>3</c> as <see cref="DomainValue.Speaker"/> and <see cref="DomainValue.Phone"/>
        /// respectively, <c>4</c> as <see cref="DomainValue.Bone"/> and <see cref="DomainValue.Phone"/>, <c>5</c> as both 
        /// <see cref="DomainValue.Phone"/>, <c>6</c> as <see cref="DomainValue.Bone"/> and <see cref="DomainValue.Speaker"/>, 
        /// <c>7</c> as <see cref="DomainValue.Bone"/> and <see cref="DomainValue.Insert"/>, <c>8</c> as <see cref="DomainValue.Speaker"/>
        /// and <see cref="DomainValue.Bone"/>, <c>9</c> as <see cref="DomainValue.Speaker"/> and <see cref="DomainValue.Insert"/>,
        /// <c>A</c> as <see cref="DomainValue.Phone"/> and <see cref="DomainValue.Bone"/>, <c>B</c> as <see cref="DomainValue.Phone"/> and 
        /// <see cref="DomainValue.Speaker"/>, <c>C</c> as <see cref="DomainValue.Phone"/> and <see cref="DomainValue.Insert"/>, 
        /// <c>D</c> as <see cref="DomainValue.Insert"/> and <see cref="DomainValue.Bone"/>, <c>E</c> as <see cref="DomainValue.Insert"/> and 
        /// <see cref="DomainValue.Speaker"/>, <c>F</c> as <see cref="DomainValue.Insert"/> and <see cref="DomainValue.Phone"/>, and 
        /// <b><c>G</c></b> as both <see cref="DomainValue.Insert"/> respectively. 
        /// </summary>   
        public sealed class TransducerAssignmentEncoder : OneCharEncoder<ChannelAssignments<Transducer>>
        {
            private TransducerAssignmentEncoder() 
            {
                // The first entry, Bone on both channels, is the default for transducerTypeField.
                // The first argument is channel 1 and the second is channel 2.
                this.Add('1', new ChannelAssignments<Transducer>(Transducer.Bone, Transducer.Bone));
                this.Add('2', new ChannelAssignments<Transducer>(Transducer.Speaker, Transducer.Speaker));
                this.Add('3', new ChannelAssignments<Transducer>(Transducer.Speaker, Transducer.Phone));
                this.Add('4', new ChannelAssignments<Transducer>(Transducer.Bone, Transducer.Phone));
                this.Add('5', new ChannelAssignments<Transducer>(Transducer.Phone, Transducer.Phone));
                this.Add('6', new ChannelAssignments<Transducer>(Transducer.Bone, Transducer.Speaker));
                this.Add('7', new ChannelAssignments<Transducer>(Transducer.Bone, Transducer.Insert));
                this.Add('8', new ChannelAssignments<Transducer>(Transducer.Speaker, Transducer.Bone));
                this.Add('9', new ChannelAssignments<Transducer>(Transducer.Speaker, Transducer.Insert));
                this.Add('A', new ChannelAssignments<Transducer>(Transducer.Phone, Transducer.Bone));
                this.Add('B', new ChannelAssignments<Transducer>(Transducer.Phone, Transducer.Speaker));
                this.Add('C', new ChannelAssignments<Transducer>(Transducer.Phone, Transducer.Insert));
                this.Add('D', new ChannelAssignments<Transducer>(Transducer.Insert, Transducer.Bone));
                this.Add('E', new ChannelAssignments<Transducer>(Transducer.Insert, Transducer.Speaker));
                this.Add('F', new ChannelAssignments<Transducer>(Transducer.Insert, Transducer.Phone));
                this.Add('G', new ChannelAssignments<Transducer>(Transducer.Insert, Transducer.Insert));
            }

            public static readonly TransducerAssignmentEncoder Instance = new TransducerAssignmentEncoder();
        }

        /// <summary>Domain encoder. Encodes character <c>1</c> as <see cref="DomainValue.Left"/> left and 
        /// <see cref="DomainValue.Right"/> right respectively, <c>2</c> as <see cref="DomainValue.Right"/> left and 
        /// <see cref="DomainValue.Left"/>, <c>3</c> as both <see cref="DomainValue.Left"/>, <c>4</c> as both 
        /// <see cref="DomainValue.Right"/>, <c>5</c> as both <see cref="DomainValue.Both"/>, <c>6</c> as 
        /// <see cref="DomainValue.Left"/> and <see cref="DomainValue.Both"/>, <c>7</c> as <see cref="DomainValue.Right"/> 
        /// and <see cref="DomainValue.Both"/>, <c>8</c> as <see cref="DomainValue.Both"/> and <see cref="DomainValue.Left"/>, 
        /// <c>9</c> as <see cref="DomainValue.Both"/> and <see cref="DomainValue.Right"/>, <c>A</c> as <see cref="DomainValue.None"/> 
        /// and <see cref="DomainValue.Left"/>, <c>B</c> as <see cref="DomainValue.None"/> and <see cref="DomainValue.Right"/>,
        /// <c>C</c> as <see cref="DomainValue.Left"/> and <see cref="DomainValue.None"/>, and <c><b>D</b></c> as 
        /// <see cref="DomainValue.Right"/> and <see cref="DomainValue.None"/>. 
        /// </summary>   
        public sealed class OutputRoutingAssignmentEncoder : OneCharEncoder<ChannelAssignments<Routing>>
        {
            private OutputRoutingAssignmentEncoder() 
            {
                // None on both channels is added first and so becomes the output routing default.
                // Unlike the transducer table, this one starts at '0'.
                this.Add('0', new ChannelAssignments<Routing>(Routing.None, Routing.None));
                this.Add('1', new ChannelAssignments<Routing>(Routing.Left, Routing.Right));
                this.Add('2', new ChannelAssignments<Routing>(Routing.Right, Routing.Left));
                this.Add('3', new ChannelAssignments<Routing>(Routing.Left, Routing.Left));
                this.Add('4', new ChannelAssignments<Routing>(Routing.Right, Routing.Right));
                this.Add('5', new ChannelAssignments<Routing>(Routing.BothLeftAndRight, Routing.BothLeftAndRight));
                this.Add('6', new ChannelAssignments<Routing>(Routing.Left, Routing.BothLeftAndRight));
                this.Add('7', new ChannelAssignments<Routing>(Routing.Right, Routing.BothLeftAndRight));
                this.Add('8', new ChannelAssignments<Routing>(Routing.BothLeftAndRight, Routing.Left));
                this.Add('9', new ChannelAssignments<Routing>(Routing.BothLeftAndRight, Routing.Right));
                this.Add('A', new ChannelAssignments<Routing>(Routing.None, Routing.Left));
                this.Add('B', new ChannelAssignments<Routing>(Routing.None, Routing.Right));
                this.Add('C', new ChannelAssignments<Routing>(Routing.Left, Routing.None));
                this.Add('D', new ChannelAssignments<Routing>(Routing.Right, Routing.None));
            }

            public static readonly OutputRoutingAssignmentEncoder Instance = new OutputRoutingAssignmentEncoder();
        }

        /// <summary>
        /// This is an immutable pair of per-channel values. Value equality lets MustEqualOneOf and
        /// the encoder find a newly built pair that matches a table entry.
        /// </summary>
        public sealed class ChannelAssignments<TValue> : IEquatable<ChannelAssignments<TValue>>
        {
            public ChannelAssignments(TValue channel1, TValue channel2)
            {
                this.Channel1 = channel1;
                this.Channel2 = channel2;
            }

            public TValue Channel1 { get; private set; }
            public TValue Channel2 { get; private set; }

            public override bool Equals(object obj)
            {
                // An object that is not a ChannelAssignments of the same TValue becomes null here
                // and so compares unequal.
                return this.Equals(obj as ChannelAssignments<TValue>);
            }

            /// <summary>
            /// The hash is built from the same two values that Equals compares, so equal pairs give
            /// equal hashes.
            /// </summary>
            public override int GetHashCode()
            {
                return ObjectUtil.CalculateHashCode(this.Channel1, this.Channel2);
            }

            /// <summary>
            /// Order matters: (Bone, Phone) does not equal (Phone, Bone). Object.Equals lets either
            /// channel value be null.
            /// </summary>
            public bool Equals(ChannelAssignments<TValue> other)
            {
                return (other != null) && Object.Equals(other.Channel1, this.Channel1) && Object.Equals(other.Channel2, this.Channel2);
            }
        }

        /// <summary>Domain encoder. Encodes character <c>0</c> as <b><see cref="DomainValue.Released"/></b> and 
        /// <c>1</c> as <see cref="DomainValue.Pressed"/> respectively. 
        /// </summary>   
        public sealed class SubjectResponseEncoder : OneCharEncoder<SubjectResponse>
        {
            private SubjectResponseEncoder() 
            {
                // Released is first, so a fresh message reports the response as Released.
                this.Add('0', SubjectResponse.Released);
                this.Add('1', SubjectResponse.Pressed);
            }

            public static readonly SubjectResponseEncoder Instance = new SubjectResponseEncoder();
        }

        /// <summary>Domain encoder. Encodes character <c>1</c> as <see cref="DomainValue.SmallStep"/>, 
        /// <c>4</c> as <b><see cref="DomainValue.BigStep"/></b>, and <c>3</c> as <see cref="DomainValue.VeryBigStep"/> 
        /// respectively. 
        /// </summary>   
        private class StepSizeEncoder : OneCharEncoder<Decibel>
        {
            /// <summary>
            /// The characters are not in numeric order. '4' is added before '3', so the value for
            /// each character comes from its own Add line and not from its position.
            /// </summary>
            private StepSizeEncoder() 
            {
                // This entry is added first, so a step of 1 is the default step size.
                this.Add('1', new Decibel(1d));
                this.Add('4', new Decibel(2d));
                this.Add('3', new Decibel(5d));
            }

            public static readonly StepSizeEncoder Instance = new StepSizeEncoder();
        }

        #endregion Nested types
        
        #region Static fields and constants

        /// <summary>
        /// These are the exact texts the filler fields must hold. Their lengths, 1 and 2, match the
        /// widths passed to Create.
        /// </summary>
        private const string Zero0FixedValue = "0";
        private const string Zero00FixedValue = "00";
        /// <summary>
        /// This is the record type passed to the base constructor for this message.
        /// </summary>
        private const int RecordTypeValue = 5;

        /// <summary>
        /// Defines the default value of <see cref="sisiField"/>, 
        /// which is <see langword="null"/>.
        /// </summary>
        private static readonly Decibel SisiDefaultValue = ShortDataMessage.SisiEncoder.Instance.DomainValues.First();

        /// <summary>
        /// Defines the constraint on the value of <see cref="sisiField"/>, 
        /// which must equal one of <see cref="DomainValue.Sisi1Decibel"/>, 
        /// <see cref="DomainValue.Sisi2Decibels"/>, <see cref="DomainValue.Sisi5Decibels"/>, or 
        /// <see langword="null"/>, which represents <c>0</c>.
        /// </summary>
        private static readonly IConstraint<Decibel> SisiConstraint = 
            new MustEqualOneOf<Decibel>(ShortDataMessage.SisiEncoder.Instance.DomainValues);

        /// <summary>
        /// Defines the default value of <see cref="testTypeField"/>, 
        /// which is <see cref="TestType.PureToneLowFrequency"/>.
        /// </summary>
        private static readonly TestType TestTypeDefaultValue = ShortDataMessage.TestTypeEncoder.Instance.DomainValues.First();

        /// <summary>
        /// Defines the constraint on the value of <see cref="testTypeField"/>, 
        /// which must equal <see cref="TestType.PureToneLowFrequency"/>, <see cref="DomainValue.Speech"/>, 
        /// <see cref="DomainValue.Sisi"/> or <see cref="DomainValue.Alternate"/>.
        /// </summary>
        private static readonly IConstraint<TestType> TestTypeConstraint = 
            new MustEqualOneOf<TestType>(ShortDataMessage.TestTypeEncoder.Instance.DomainValues);

        /// <summary>
        /// Defines the default value of <see cref="channel1StimulusField"/> and 
        /// <see cref="channel2StimulusField"/>, which is <see cref="DomainValue.Tone"/>.
        /// </summary>
        private static readonly Stimulus StimulusDefaultValue = ShortDataMessage.StimulusEncoder.Instance.DomainValues.First();

        /// <summary>
        /// Defines the constraint on the value of <see cref="channel1StimulusField"/> and 
        /// <see cref="channel2StimulusField"/>, which must equal <see cref="DomainValue.Tone"/>, 
        /// <see cref="DomainValue.NarrowbandNoise"/>, <see cref="DomainValue.WhiteNoise"/>, 
        /// <see cref="DomainValue.SpeechNoise"/>, <see cref="Stimulus.Mic"/>, <see cref="Stimulus.ExtA"/> or 
        /// <see cref="Stimulus.ExtB"/>. 
        /// </summary>
        private static readonly IConstraint<Stimulus> StimulusConstraint = 
            new MustEqualOneOf<Stimulus>(ShortDataMessage.StimulusEncoder.Instance.DomainValues);

        /// <summary>
        /// Defines the default value of <see cref="timingField"/>, 
        /// which is <see cref="DomainValue.Steady"/>.
        /// </summary>
        private static readonly Timing TimingDefaultValue = ShortDataMessage.TimingEncoder.Instance.DomainValues.First();

        /// <summary>
        /// Defines the constraint on the value of <see cref="timingField"/>, 
        /// which must equal <see cref="DomainValue.Steady"/> or <see cref="DomainValue.Pulsed"/>.
        /// </summary>
        private static readonly IConstraint<Timing> TimingConstraint = 
            new MustEqualOneOf<Timing>(ShortDataMessage.TimingEncoder.Instance.DomainValues);

        /// <summary>
        /// Defines the default value of <see cref="transducerTypeField"/>, 
        /// which is <see cref="DomainValue.Bone"/> for each channel.
        /// </summary>
        private static readonly ChannelAssignments<Transducer> TransducerAssignmentDefaultValue = 
            ShortDataMessage.TransducerAssignmentEncoder.Instance.DomainValues.First();

        /// <summary>
        /// Defines the constraint on the value of <see cref="transducerTypeField"/>, 
        /// which must equal <see cref="DomainValue.Bone"/>, <see cref="DomainValue.Speaker"/>, 
        /// <see cref="DomainValue.Phone"/> or <see cref="DomainValue.Insert"/> for each channel.
        /// </summary>
        private static readonly IConstraint<ChannelAssignments<Transducer>> TransducerAssignmentConstraint = 
            new MustEqualOneOf<ChannelAssignments<Transducer>>(
                ShortDataMessage.TransducerAssignmentEncoder.Instance.DomainValues);

        /// <summary>
        /// Defines the default value of <see cref="outputRoutingField"/>, 
        /// which is <see cref="DomainValue.None"/> for each channel. 
        /// </summary>
        private static readonly ChannelAssignments<Routing> OutputRoutingAssignmentDefaultValue = 
            ShortDataMessage.OutputRoutingAssignmentEncoder.Instance.DomainValues.First();

        /// <summary>
        /// Defines the constraint on the value of <see cref="outputRoutingField"/>, 
        /// which must equal <see cref="DomainValue.Left"/>, <see cref="DomainValue.Right"/>, 
        /// <see cref="DomainValue.None"/> or <see cref="DomainValue.Both"/>. 
        /// </summary>
        private static readonly IConstraint<ChannelAssignments<Routing>> OutputRoutingAssignmentConstraint =
            new MustEqualOneOf<ChannelAssignments<Routing>>(
                ShortDataMessage.OutputRoutingAssignmentEncoder.Instance.DomainValues);

        /// <summary>
        /// Defines the default value of <see cref="subjectResponseField"/>, 
        /// which is <see cref="DomainValue.Released"/>. 
        /// </summary>
        private static readonly SubjectResponse SubjectResponseDefaultValue = ShortDataMessage.SubjectResponseEncoder.Instance.DomainValues.First();

        /// <summary>
        /// Defines the constraint on the value of <see cref="subjectResponseField"/>, 
        /// which must equal <see cref="DomainValue.Released"/> or <see cref="DomainValue.Pressed"/> .
        /// </summary>
        private static readonly IConstraint<SubjectResponse> SubjectResponseConstraint = 
            new MustEqualOneOf<SubjectResponse>(
                ShortDataMessage.SubjectResponseEncoder.Instance.DomainValues);

        /// <summary>
        /// Defines the default value of <see cref="hearingLevelStepSizeField"/>, 
        /// which is <see cref="DomainValue.SmallStep"/>.
        /// </summary>
        private static readonly Decibel HearingLevelStepSizeDefaultValue = ShortDataMessage.StepSizeEncoder.Instance.DomainValues.First();

        /// <summary>
        /// Defines the constraint on the value of <see cref="hearingLevelStepSizeField"/>, 
        /// which must equal <see cref="DomainValue.SmallStep"/>, 
        /// <see cref="DomainValue.BigStep"/> or <see cref="DomainValue.VeryBigStep"/>.
        /// </summary>
        private static readonly IConstraint<Decibel> HearingLevelStepSizeConstraint = 
            new MustEqualOneOf<Decibel>(
                ShortDataMessage.StepSizeEncoder.Instance.DomainValues);

        /// <summary>
        /// MustEqual allows only the exact string, so the filler text cannot be changed at run time
        /// without failing validation.
        /// </summary>
        private static readonly IConstraint<string> Zero0Constraint = new MustEqual<string>(ShortDataMessage.Zero0FixedValue);
        private static readonly IConstraint<string> Zero00Constraint = new MustEqual<string>(ShortDataMessage.Zero00FixedValue);

        #endregion Static fields and constants
    }
}
