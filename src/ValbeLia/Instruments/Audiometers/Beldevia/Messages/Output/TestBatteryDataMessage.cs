/*
 * Builds the test-battery data record as text: a base Message header with record type 6, then the
 * left ear's and right ear's full test battery. Each ear's battery writes, in order, the pure-tone
 * results, the speech-test fields, the SISI results and the alternate-test results. The
 * per-frequency parts keep one pre-built entry for each of 21 fixed frequency slots. Each leaf
 * object registers its typed fields with its own Ixtador61OutputFieldFactory and hands all writing
 * to that factory. Callers fill the pre-built objects through the getters and then call Encode
 * once on the message.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ValbeLia.IxtadorAudiometry.Domain;
using ValbeLia.IxtadorAudiometry.Domain.Formaters;
using ValbeLia.IxtadorAudiometry.Domain.Model;
using ValbeLia.IxtadorCore.Domain.Communication;
using ValbeLia.IxtadorCore.Domain.Model;
using ValbeLia.IxtadorCore.Framework;
using ValbeLia.IxtadorCore.Framework.Constraints;
using ValbeLia.Instruments.Audiometers.Beldevia.Messages.Encoders;
using ValbeLia.Instruments.Audiometers.Beldevia.Messages.Output.Encoders;
using ValbeLia.Instruments.Legacy.Messages;
using ValbeLia.Instruments.Legacy.Messages.Encoders;
using ValbeLia.Instruments.Legacy.Messages.Normalizers;
using ValbeLia.Instruments.Legacy.Messages.Output;

namespace ValbeLia.Instruments.Audiometers.Beldevia.Messages.Output
{
    /// <summary>
    /// One record with a battery for each ear; the right ear is always written after the left.
    /// </summary>
    public class TestBatteryDataMessage : Message
    {
		/// <summary>
		/// Passed to the base Message constructor as this record's type.
		/// </summary>
		private const int RecordTypeValue = 6;
		/// <summary>
		/// Both batteries are created with the message and cannot be replaced, so callers fill them
		/// in place through the getters.
		/// </summary>
		private readonly TestBattery leftEarTestBattery = new TestBattery();
		private readonly TestBattery rightEarTestBattery = new TestBattery();
            
		public TestBatteryDataMessage()
			: base(RecordTypeValue)
		{
		}
		
        public TestBattery LeftEarTestBattery
        {
            get { return leftEarTestBattery; }
        }

        public TestBattery RightEarTestBattery
        {
            get { return rightEarTestBattery; }
        }

        /// <summary>
        /// The order here is the order on the wire: base header, then the left battery, then the
        /// right battery.
        /// </summary>
        public override void Encode( TextWriter textWriter )
        {
            base.Encode( textWriter );

            leftEarTestBattery.Encode( textWriter );
            rightEarTestBattery.Encode( textWriter );
        }

        /// <summary>
        /// One ear's results, made of four sub-parts that are all created up front.
        /// </summary>
        public class TestBattery : IEncodable
        {
            private readonly PureToneTest pureToneTest = new PureToneTest();
            private readonly SpeechTest speechTest = new SpeechTest();
            private readonly LowAndHighFrequencyMeasurements<SisiData> sisiTest = new LowAndHighFrequencyMeasurements<SisiData>();
            private readonly LowAndHighFrequencyMeasurements<AlternateData> alternateTest = new LowAndHighFrequencyMeasurements<AlternateData>();
        
            public PureToneTest PureToneTestPart
            {
                get { return pureToneTest; }
            }

            public SpeechTest SpeechTestPart
            {
                get { return speechTest; }
            }

            public LowAndHighFrequencyMeasurements<SisiData> SisiTestPart
            {
                get { return sisiTest; }
            }

            public LowAndHighFrequencyMeasurements<AlternateData> AlternateTestPart
            {
                get { return alternateTest; }
            }

            /// <summary>
            /// Each part writes directly after the previous one, so changing this order changes the
            /// record layout.
            /// </summary>
            public void Encode( TextWriter textWriter )
            {
                pureToneTest.Encode(textWriter);
                speechTest.Encode(textWriter);
                sisiTest.Encode(textWriter);
                alternateTest.Encode(textWriter);
            }

            /// <summary>
            /// The five pure-tone values for a single frequency slot: air and bone conduction for
            /// the test and masking ears, plus sound field.
            /// </summary>
            public class PureToneData : IEncodable
            {
                private readonly Ixtador61OutputFieldFactory fieldFactory;
                
                private readonly Field<Measurement> airConductionTestEarField;
                public Measurement AirConductionTestEar
                {
                    get { return airConductionTestEarField.Value; }
                    set { airConductionTestEarField.Value = value; }
                }
                
				private readonly Field<Measurement> airConductionMaskingEarField;
                public Measurement AirConductionMaskingEar
                {
                    get { return airConductionMaskingEarField.Value; }
                    set { airConductionMaskingEarField.Value = value; }
                }

                private readonly Field<Measurement> boneConductionTestEarField;
                public Measurement BoneConductionTestEar
                {
                    get { return boneConductionTestEarField.Value; }
                    set { boneConductionTestEarField.Value = value; }
                }

                private readonly Field<Measurement> boneConductionMaskingEarField;
                public Measurement BoneConductionMaskingEar
                {
                    get { return boneConductionMaskingEarField.Value; }
                    set { boneConductionMaskingEarField.Value = value; }
                }

                private readonly Field<Measurement> soundFieldField;
                public Measurement SoundField
                {
                    get { return soundFieldField.Value; }
                    set { soundFieldField.Value = value; }
                }

                /// <summary>
                /// Each masking field gets an encoder that reads its matching test-ear property
                /// through a lambda. Because the lambda reads the live value each time, the masking
                /// field's width and format follow whatever the test-ear field holds at encode or
                /// decode time.
                /// </summary>
                public PureToneData()
                {
                    fieldFactory = new Ixtador61OutputFieldFactory();

					fieldFactory.Create(ref airConductionTestEarField, false);
					fieldFactory.Create(ref airConductionMaskingEarField, new PureToneMaskingEncoder(() => AirConductionTestEar));

					fieldFactory.Create(ref boneConductionTestEarField, false);
					fieldFactory.Create(ref boneConductionMaskingEarField, new PureToneMaskingEncoder(() => BoneConductionTestEar));

					fieldFactory.Create(ref soundFieldField, false); 
                }


                public void Encode( TextWriter textWriter )
                {
                    fieldFactory.Encode( textWriter );
                }
            }

			/// <summary>
			/// Chooses between the masking and plain MeasurementEncoder instances, depending on
			/// whether the associated measurement is currently null.
			/// </summary>
			public class PureToneMaskingEncoder : IEncoder<Measurement>
	        {
				private readonly System.Func<Measurement> associatedMeasurement;

		        public PureToneMaskingEncoder(System.Func<Measurement> associatedMeasurement)
		        {
			        this.associatedMeasurement = associatedMeasurement;
		        }

		        /// <summary>
		        /// Recomputed on every access, so the reported width can change whenever the
		        /// associated test-ear value is set or cleared.
		        /// </summary>
		        public int NumberOfCharacters
		        {
			        get
			        {
				        return associatedMeasurement() != null
				               	? MeasurementEncoder.MaskingInstance.NumberOfCharacters
				               	: MeasurementEncoder.Instance.NumberOfCharacters;
			        }
		        }

		        public void Encode(TextWriter textWriter, Measurement value)
		        {
			        if (associatedMeasurement() != null)
			        {
				        MeasurementEncoder.MaskingInstance.Encode(textWriter, value);
			        }
			        else
			        {
				        MeasurementEncoder.Instance.Encode(textWriter, value);
			        }
		        }

		        /// <summary>
		        /// The associated value must already hold its final state before this runs;
		        /// otherwise the masking value is read with the wrong encoder.
		        /// </summary>
		        public Measurement Decode(TextReader textReader)
		        {
			        return associatedMeasurement() != null
			               	? MeasurementEncoder.MaskingInstance.Decode(textReader)
			               	: MeasurementEncoder.Instance.Decode(textReader);
		        }
	        }
			
            /// <summary>
            /// Keeps one TValue for each fixed low-range frequency and each fixed high-range
            /// frequency, and writes them as one block.
            /// </summary>
            public class LowAndHighFrequencyMeasurements<TValue>
                where TValue : IEncodable, new()
            {
                /// <summary>
                /// Twelve low-range slots, from 125 Hz up to 12000 Hz.
                /// </summary>
                private static readonly Hertz[] LowFrequencies = new[]
                                                                     {
                                                                         FrequencyUtil.F125, FrequencyUtil.F250,
                                                                         FrequencyUtil.F500, FrequencyUtil.F750,
                                                                         FrequencyUtil.F1000, FrequencyUtil.F1500,
                                                                         FrequencyUtil.F2000, FrequencyUtil.F3000,
                                                                         FrequencyUtil.F4000, FrequencyUtil.F6000,
                                                                         FrequencyUtil.F8000, FrequencyUtil.F12000
                                                                     };

                /// <summary>
                /// Nine high-range slots. 8000 Hz is also in the low list, but each list has its
                /// own dictionary, so the two 8000 Hz entries are separate objects.
                /// </summary>
                private static readonly Hertz[] HighFrequencies = new[]
                                                                      {
                                                                          FrequencyUtil.F8000, FrequencyUtil.F9000,
                                                                          FrequencyUtil.F10000, FrequencyUtil.F11200,
                                                                          FrequencyUtil.F12500, FrequencyUtil.F14000,
                                                                          FrequencyUtil.F16000, FrequencyUtil.F18000,
                                                                          FrequencyUtil.F20000
                                                                      };

                private readonly Dictionary<Hertz, TValue> lowFrequencyMeasurements;
                private readonly Dictionary<Hertz, TValue> highFrequencyMeasurements;

                /// <summary>
                /// Every slot is filled here, so Encode always finds an entry and always writes 12
                /// + 9 = 21 values.
                /// </summary>
                public LowAndHighFrequencyMeasurements()
                {
                    lowFrequencyMeasurements = new Dictionary<Hertz, TValue>();
                    foreach ( var frequency in LowFrequencies )
                    {
                        lowFrequencyMeasurements.Add( frequency, new TValue() );
                    }

                    highFrequencyMeasurements = new Dictionary<Hertz, TValue>();
                    foreach ( var frequency in HighFrequencies )
                    {
                        highFrequencyMeasurements.Add( frequency, new TValue() );
                    }
                }

                /// <summary>
                /// Returns default(TValue) for a null frequency. A frequency that is not a key,
                /// such as 9000 Hz in the low range, makes the dictionary indexer throw
                /// KeyNotFoundException.
                /// </summary>
                public TValue LowFrequencyMeasurement(Hertz frequency)
                {
                    return frequency == null ? default(TValue) : lowFrequencyMeasurements[ frequency ];
                }

                public TValue HighFrequencyMeasurement( Hertz frequency )
                {
                    return frequency == null ? default(TValue) : highFrequencyMeasurements[ frequency ];
                }

                /// <summary>
                /// Walks the static arrays rather than the dictionaries, so the output order is the
                /// fixed array order and does not depend on dictionary enumeration.
                /// </summary>
                public virtual void Encode( TextWriter textWriter )
                {
                    foreach ( var frequency in LowFrequencies )
                    {
                        lowFrequencyMeasurements[ frequency ].Encode( textWriter );
                    }

                    foreach ( var frequency in HighFrequencies )
                    {
                        highFrequencyMeasurements[ frequency ].Encode( textWriter );
                    }
                }
            }

            /// <summary>
            /// Pure-tone results for 21 frequency slots, followed by a single bone-vibrator
            /// calibration field.
            /// </summary>
            public class PureToneTest : LowAndHighFrequencyMeasurements<PureToneData>
            {
                private static readonly BoneVibrator DefaultBoneVibratorCalibrationValue = BoneVibrator.Forehead;
				
                private readonly Ixtador61OutputFieldFactory fieldFactory;
                private readonly Field<BoneVibrator> boneVibratorField;
                public BoneVibrator BoneVibratorCalibration
                {
                    get { return boneVibratorField.Value; }
                    set { boneVibratorField.Value = value; }
                }

                public PureToneTest()
                {
                    fieldFactory = new Ixtador61OutputFieldFactory();
					// Forehead is given to the factory as the field's default value.
					fieldFactory.Create(ref boneVibratorField, false, DefaultBoneVibratorCalibrationValue);
                }

                public override void Encode( TextWriter textWriter )
                {
                    // The 21 per-frequency entries come first; the calibration field is written
                    // after them.
                    base.Encode( textWriter );
					// A value cleared to null is replaced with Forehead before writing. As a
					// result, Encode changes the object's state.
					if (boneVibratorField.Value == null)
						boneVibratorField.Value = DefaultBoneVibratorCalibrationValue;
					fieldFactory.Encode(textWriter);
                }
            }

            /// <summary>
            /// Speech-test thresholds, masking type and presented and correct counts for one ear.
            /// Unlike the other parts, it does not implement IEncodable, and its Encode is
            /// internal.
            /// </summary>
            public class SpeechTest
            {
                private readonly Ixtador61OutputFieldFactory fieldFactory;

				private readonly Field<Measurement> testEarThresholdField;
                public Measurement TestEarThreshold
                {
                    get { return testEarThresholdField.Value; }
                    set { testEarThresholdField.Value = value; }
                }

                private readonly Field<Measurement> maskingEarThresholdField;
                public Measurement MaskingingEarThreshold
                {
                    get { return maskingEarThresholdField.Value; }
                    set { maskingEarThresholdField.Value = value; }
                }

                private readonly Field<Stimulus> maskingTypeField;
                public Stimulus MaskingType
                {
                    get { return maskingTypeField.Value; }
                    set { maskingTypeField.Value = value; }
                }

                private readonly Field<int> numberPresentedField;
                public int NumberPresented
                {
                    get { return numberPresentedField.Value; }
                    set { numberPresentedField.Value = value; }
                }

                private readonly Field<int> numberCorrectField;
                public int NumberCorrect
                {
                    get { return numberCorrectField.Value; }
                    set { numberCorrectField.Value = value; }
                }

				/// <summary>
				/// A single static instance serves both count fields. Its arguments are 2 and true.
				/// </summary>
				private static readonly HexadecimalEncoder HexEncoder = new HexadecimalEncoder(2, true);

                public SpeechTest()
                {
                    fieldFactory = new Ixtador61OutputFieldFactory();
                    fieldFactory.Create(ref testEarThresholdField, false);
                    fieldFactory.Create(ref maskingEarThresholdField, false);
                    // Uses MaskingEncoder, which maps a null stimulus to the " 0" code.
                    fieldFactory.Create(ref maskingTypeField, MaskingEncoder.Instance);
                    // The count fields use the hex encoder with the arguments 0 and 100.
                    // SisiData's counts instead pass 2, 0 and 99.
                    fieldFactory.Create(ref numberPresentedField, HexEncoder, 0, 100);
                    fieldFactory.Create(ref numberCorrectField, HexEncoder, 0, 100);
                }

                internal void Encode( TextWriter textWriter )
                {
                    fieldFactory.Encode( textWriter );
                }
            }

            /// <summary>
            /// SISI results for one frequency slot: threshold, pulse height and two counts.
            /// </summary>
            public class SisiData : IEncodable
            {
				/// <summary>
				/// Both statics read the nested encoder's DomainValues, so the default and the set
				/// of allowed pulse heights always come from that encoder's table.
				/// </summary>
				private static readonly Decibel DefaultPulseHeightValue = SisiData.PulseHeightEncoder.Instance.DomainValues.First();
				/// <summary>
				/// Any pulse height that is not one of the encoder's domain values is rejected by
				/// this constraint.
				/// </summary>
				private static readonly IConstraint<Decibel> PulseHeightConstraint = new MustEqualOneOf<Decibel>(SisiData.PulseHeightEncoder.Instance.DomainValues);

                private readonly Ixtador61OutputFieldFactory fieldFactory;

                private readonly Field<Measurement> testEarThresholdField;
                public Measurement TestEarThresholdField
                {
                    get { return testEarThresholdField.Value; }
                    set { testEarThresholdField.Value = value; }
                }

                private readonly Field<Decibel> pulseHeightField;
                public Decibel PulseHeightField
                {
                    get { return pulseHeightField.Value; }
                    set { pulseHeightField.Value = value; }
                }

				private readonly Field<int> numberPresentedField;
                public int NumberPresented
                {
                    get { return numberPresentedField.Value; }
                    set { numberPresentedField.Value = value; }
                }

                private readonly Field<int> numberCorrectField;
                /// <summary>
                /// Stored in the field named numberCorrectField.
                /// </summary>
                public int NumberOfResponses
                {
                    get { return numberCorrectField.Value; }
                    set { numberCorrectField.Value = value; }
                }

                public SisiData()
                {
                    fieldFactory = new Ixtador61OutputFieldFactory();
                	fieldFactory.Create(ref testEarThresholdField, false);
                    // The field uses the encoder, the constraint and the default defined above.
                    fieldFactory.Create(ref pulseHeightField, PulseHeightEncoder.Instance, PulseHeightConstraint, DefaultPulseHeightValue);
                    fieldFactory.Create(ref numberPresentedField, 2, 0, 99);
                    fieldFactory.Create(ref numberCorrectField, 2, 0, 99);
                }

                public void Encode( TextWriter textWriter )
                {
                    fieldFactory.Encode( textWriter );
                }

                /// <summary>
                /// Fixed two-character codes: " 0" is 5 dB, " 1" is 2 dB and " 2" is 1 dB.
                /// </summary>
                private class PulseHeightEncoder : FixedStringEncoder<Decibel>
                {
                    public static readonly PulseHeightEncoder Instance = new PulseHeightEncoder();

                    private PulseHeightEncoder()
                        : base( 2 )
                    {
                        Add( " 0", new Decibel( 5.0 ) );
                        Add( " 1", new Decibel( 2.0 ) );
                        Add( " 2", new Decibel( 1.0 ) );
                    }
                }
            }

            /// <summary>
            /// Test-ear and masking-ear thresholds for one alternate-test slot. They have no public
            /// accessors and are written only through the factory.
            /// </summary>
            public class AlternateData : IEncodable
            {
                private readonly Ixtador61OutputFieldFactory fieldFactory;
                
				private readonly Field<Measurement> testEarThresholdField;

                private readonly Field<Measurement> maskingEarThresholdField;

                public AlternateData()
                {
                    fieldFactory = new Ixtador61OutputFieldFactory();
                    fieldFactory.Create(ref testEarThresholdField, false);
                    fieldFactory.Create(ref maskingEarThresholdField, false);
                }

                public void Encode( TextWriter textWriter )
                {
                    fieldFactory.Encode( textWriter );
                }
            }

            /// <summary>
            /// Two-character masking-type codes: " 0" for no stimulus (null), then white noise,
            /// speech noise, ExtA and ExtB for " 1" to " 4".
            /// </summary>
            private class MaskingEncoder : FixedStringEncoder<Stimulus>
            {
                public static readonly MaskingEncoder Instance = new MaskingEncoder();

                private MaskingEncoder()
                    : base( 2 )
                {
                    Add( " 0", null );
                    Add( " 1", Stimulus.WhiteNoise );
                    Add( " 2", Stimulus.SpeechNoise );
                    Add( " 3", Stimulus.ExtA );
                    Add( " 4", Stimulus.ExtB );
                }
            }
        }
    }
}
