/*
 * Builds the outgoing record of type 9 that carries one most-recent test result. The constructor
 * registers each field with the field factory, giving a width and range, or an encoder with an
 * allowed-value constraint and a default. Encode writes the base message output and then the
 * factory's fields. Nested encoders map ears, frequencies and masking stimuli to their fixed
 * character codes.
 */
namespace ValbeLia.Instruments.Audiometers.Beldevia.Messages.Output
{
    using System.Linq;
    using IxtadorAudiometry.Domain;
    using IxtadorAudiometry.Domain.Model;
    using IxtadorCore.Domain.Communication;
    using IxtadorCore.Framework;
    using IxtadorCore.Framework.Constraints;
    using IxtadorCore.Domain.Model;
    using Legacy.Messages;
    using Legacy.Messages.Encoders;
    using Legacy.Messages.Output;
    using Measurement = Legacy.Messages.Output.Measurement;

    public class MostRecentTestMessage : Message
    {
        #region Constants

        /// <summary>
        /// This instance is compared by reference, not by value, so only this object encodes as
        /// "12". Any other 8000 Hz value goes through the normal frequency table.
        /// </summary>
        public static readonly Hertz HighFrequency8000Hertz = new Hertz(8000);

        private const int RecordTypeValue = 9;
        /// <summary>
        /// Defaults to the first value the frequency encoder lists, so the default is always a
        /// value the encoder can write.
        /// </summary>
        private static readonly Hertz FrequencyDefaultValue = FrequencyEncoder.Instance.DomainValues.First();
        /// <summary>
        /// Limits the frequency field to values the encoder can map. The ear and stimulus
        /// constraints below apply the same rule to their own encoders.
        /// </summary>
        private static readonly IConstraint<Hertz> FrequencyFieldConstraint = new MustEqualOneOf<Hertz>(FrequencyEncoder.Instance.DomainValues);
        private static readonly Stimulus SpeechMaskingTypeDefaultValue = StimulusEncoder.Instance.DomainValues.First();
        private static readonly IConstraint<Stimulus> SpeechMaskingTypeFieldConstraint = new MustEqualOneOf<Stimulus>(StimulusEncoder.Instance.DomainValues);
        private static readonly IConstraint<Ear> EarFieldConstraint = new MustEqualOneOf<Ear>(EarEncoder.Instance.DomainValues);

        #endregion

        private readonly Field<int> idNumberField;
        private readonly Field<Ear> earField;
        private readonly Field<Hertz> frequencyField;
        private readonly Field<Measurement> airConductionMeasurementField;
        private readonly Field<Measurement> airConductionMaskingMeasurementField;
        private readonly Field<Measurement> boneConductionMeasurementField;
        private readonly Field<Measurement> boneConductionMaskingMeasurementField;
        private readonly Field<BoneVibrator> boneCalibrationTypeField;
        private readonly Field<Measurement> soundFieldMeasurementField;
        private readonly Field<Measurement> speechMeasurementField;
        private readonly Field<Measurement> speechMaskingMeasurementField;
        private readonly Field<Stimulus> speechMaskingTypeField;
        private readonly Field<int> speechNumberPresentedField;
        private readonly Field<int> speechNumberCorrectField;

        public MostRecentTestMessage()
            : base(RecordTypeValue)
        {
            this.fieldFactory = new Ixtador61OutputFieldFactory();

            // Four characters holding 0..9999.
            this.fieldFactory.Create(ref this.idNumberField, 4, 0, 9999);
            this.fieldFactory.Create(ref this.earField, EarEncoder.Instance, EarFieldConstraint, Ear.Left);
            this.fieldFactory.Create(ref this.frequencyField, FrequencyEncoder.Instance, FrequencyFieldConstraint, FrequencyDefaultValue);
            // No encoder is passed for the plain measurement fields, so the factory supplies one.
            this.fieldFactory.Create(ref this.airConductionMeasurementField);
            // Masking fields use the masking instance, so a missing value is written as 0x7fff
            // instead of -0x8000.
            this.fieldFactory.Create(ref this.airConductionMaskingMeasurementField, Encoders.MeasurementEncoder.MaskingInstance);
            this.fieldFactory.Create(ref this.boneConductionMeasurementField);
            this.fieldFactory.Create(ref this.boneConductionMaskingMeasurementField, Encoders.MeasurementEncoder.MaskingInstance);
            this.fieldFactory.Create(ref this.boneCalibrationTypeField, true, Enumeration<BoneVibrator>.DefaultValue);
            this.fieldFactory.Create(ref this.soundFieldMeasurementField);
            this.fieldFactory.Create(ref this.speechMeasurementField);
            this.fieldFactory.Create(ref this.speechMaskingMeasurementField, Encoders.MeasurementEncoder.MaskingInstance);
            this.fieldFactory.Create(ref this.speechMaskingTypeField, StimulusEncoder.Instance, SpeechMaskingTypeFieldConstraint, SpeechMaskingTypeDefaultValue);
            // The speech counts are each two characters holding 0..99.
            this.fieldFactory.Create(ref this.speechNumberPresentedField, 2, 0, 99);
            this.fieldFactory.Create(ref this.speechNumberCorrectField, 2, 0, 99);
        }

        private readonly Ixtador61OutputFieldFactory fieldFactory;

        public override void Encode(System.IO.TextWriter textWriter)
        {
            // The base output comes first and the field values follow it.
            base.Encode(textWriter);

            this.fieldFactory.Encode(textWriter);
        }

        /// <summary>
        /// Single-character ear codes: '2' for the right ear and '3' for the left ear.
        /// </summary>
        private class EarEncoder : OneCharEncoder<Ear>
        {
            private EarEncoder()
            {
                Add('2', Ear.Right);
                Add('3', Ear.Left);
            }

            public static readonly EarEncoder Instance = new EarEncoder();
        }

        /// <summary>
        /// Two-character frequency codes. Code "12" is handled outside the table and stands for
        /// HighFrequency8000Hertz.
        /// </summary>
        private class FrequencyEncoder : FixedStringEncoder<Hertz>
        {
            private const string HighFrequency8000HertzEncodedValue = "12";

            /// <summary>
            /// Holds the key read by the most recent Decode on this shared instance.
            /// </summary>
            private string lastKeyRead = string.Empty;

            private FrequencyEncoder()
                : base(2)
            {
                Add(" 0", FrequencyUtil.F125);
                Add(" 1", FrequencyUtil.F250);
                Add(" 2", FrequencyUtil.F500);
                Add(" 3", FrequencyUtil.F750);
                Add(" 4", FrequencyUtil.F1000);
                Add(" 5", FrequencyUtil.F1500);
                Add(" 6", FrequencyUtil.F2000);
                Add(" 7", FrequencyUtil.F3000);
                Add(" 8", FrequencyUtil.F4000);
                Add(" 9", FrequencyUtil.F6000);
                Add("10", FrequencyUtil.F8000);
                Add("11", FrequencyUtil.F12000);
                Add("13", FrequencyUtil.F9000);
                Add("14", FrequencyUtil.F10000);
                Add("15", FrequencyUtil.F11200);
                Add("16", FrequencyUtil.F12500);
                Add("17", FrequencyUtil.F14000);
                Add("18", FrequencyUtil.F16000);
                Add("19", FrequencyUtil.F18000);
                Add("20", FrequencyUtil.F20000);
                // Code "21" decodes to a null frequency.
                Add("21", null);
            }

            public override void Encode(System.IO.TextWriter textWriter, Hertz domainValue)
            {
                if (textWriter == null)
                {
                    return;
                }

                // A reference check, so other Hertz objects equal to 8000 Hz still encode as "10"
                // through the table.
                if (ReferenceEquals(HighFrequency8000Hertz, domainValue))
                {
                    textWriter.Write(HighFrequency8000HertzEncodedValue);
                    return;
                }

                base.Encode(textWriter, domainValue);
            }

            public override Hertz Decode(System.IO.TextReader textReader)
            {
                if (textReader == null)
                {
                    return null;
                }

                var frequency = base.Decode(textReader);

                // This relies on base.Decode reading its key through the ReadKey override, which
                // leaves lastKeyRead holding the two characters just consumed. When that key is
                // "12", the table's result is discarded.
                if (!HighFrequency8000HertzEncodedValue.Equals(this.lastKeyRead))
                {
                    return frequency;
                }

                return HighFrequency8000Hertz;
            }

            protected override string ReadKey(System.IO.TextReader reader)
            {
                // Saves the key so Decode can detect the "12" code after base decoding finishes.
                this.lastKeyRead = base.ReadKey(reader);

                return this.lastKeyRead;
            }

            public static readonly FrequencyEncoder Instance = new FrequencyEncoder();
        }

        public sealed class StimulusEncoder : FixedStringEncoder<Stimulus>
        {
            private StimulusEncoder()
                : base(2)
            {
                // Code " 0" decodes to a null stimulus, so a speech masking type can be absent.
                Add(" 0", null);
                Add(" 1", Stimulus.WhiteNoise);
                Add(" 2", Stimulus.SpeechNoise);
                Add(" 3", Stimulus.ExtA);
                Add(" 4", Stimulus.ExtB);
            }

            public static readonly StimulusEncoder Instance = new StimulusEncoder();
        }
    }
}
