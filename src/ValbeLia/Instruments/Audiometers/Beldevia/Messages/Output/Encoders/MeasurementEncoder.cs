/*
 * Converts audiometric Measurement values to and from four-character hexadecimal fields. Encode
 * clamps the hearing level to -20..120 dB, doubles it and adds 300 for a no-response result, and
 * Decode reverses those steps. An absent measurement is sent as a sentinel value. The plain and
 * masking instances use different sentinels, so each message field picks the instance that matches
 * it.
 */
namespace ValbeLia.Instruments.Audiometers.Beldevia.Messages.Output.Encoders
{
    using System;
    using System.IO;
    using IxtadorCore.Domain.Communication;
    using IxtadorCore.Domain.Model;
    using log4net;
    using Legacy.Messages.Encoders;
    using Legacy.Messages.Output;

    public sealed class MeasurementEncoder : IEncoder<Measurement>
    {
        #region Constants

        /// <summary>
        /// Sentinel written for a null measurement by the plain instance; Decode on either instance
        /// turns it back into null.
        /// </summary>
        private const int IsNotTestedEncodedValue = -0x8000;
        /// <summary>
        /// Sentinel written for a null measurement by the masking instance; only that instance
        /// decodes it back to null.
        /// </summary>
        private const int IsNotMaskedEncodedValue = 0x7fff;
        private const int NoResponseHearingLevelFlagAndAdjustmentValue = 300;
        private const int MinimumHearingLevelValue = -20;
        private const int MaximumHearingLevelValue = 120;

        #endregion

        private static readonly System.Type ClassType = typeof(MeasurementEncoder);
        private static readonly ILog Logger = LogManager.GetLogger(ClassType);

        private static readonly HexadecimalEncoder Encoder = new HexadecimalEncoder(4, true);

        /// <summary>
        /// The private constructor limits use to these two shared instances; they differ only in
        /// which sentinel marks a missing value.
        /// </summary>
        public static readonly MeasurementEncoder Instance = new MeasurementEncoder(false);
        public static readonly MeasurementEncoder MaskingInstance = new MeasurementEncoder(true);
        private readonly bool isMaskingEncodingUsed;

        private MeasurementEncoder(bool isMaskingEncodingUsed)
        {
            this.isMaskingEncodingUsed = isMaskingEncodingUsed;
        }

        public int NumberOfCharacters
        {
            get { return Encoder.NumberOfCharacters; }
        }

        public void Encode(TextWriter textWriter, Measurement measurement)
        {
            if (textWriter == null)
            {
                return;
            }

            if (measurement == null)
            {
                Encoder.Encode(textWriter, this.isMaskingEncodingUsed ? IsNotMaskedEncodedValue : IsNotTestedEncodedValue);
                return;
            }

            // The double cast truncates toward zero (12.7 becomes 12). The result is clamped
            // before doubling, so plain values stay within -40..240.
            int encodedValue = FixHearingLevelIfNeeded((int)(double)measurement.HearingLevel) * 2;

            if (measurement.HasNoResponse)
            {
                // Example: 35 dB with no response encodes as 35 * 2 + 300 = 370.
                encodedValue += NoResponseHearingLevelFlagAndAdjustmentValue;
            }

            Encoder.Encode(textWriter, encodedValue);
        }

        public Measurement Decode(TextReader textReader)
        {
            if (textReader == null)
            {
                return null;
            }

            var encodedValue = Encoder.Decode(textReader);

            if (encodedValue == IsNotTestedEncodedValue || (this.isMaskingEncodingUsed && encodedValue == IsNotMaskedEncodedValue))
            {
                return null;
            }

            // The threshold is -20 * 2 + 300 = 260, which is above the largest plain value of 240,
            // so any value of 260 or more must carry the no-response offset.
            var hasNoResponse = encodedValue >= MinimumHearingLevelValue * 2 + NoResponseHearingLevelFlagAndAdjustmentValue;

            if (hasNoResponse)
            {
                encodedValue -= NoResponseHearingLevelFlagAndAdjustmentValue;
            }

            // Integer division drops an odd remainder; for example, 71 decodes to 35 dB. Clamping
            // here also bounds decoded levels to -20..120.
            return new Measurement(new Decibel(FixHearingLevelIfNeeded(encodedValue / 2)), hasNoResponse);
        }

        private static int FixHearingLevelIfNeeded(int hearingLevel)
        {
            if (MinimumHearingLevelValue > hearingLevel || hearingLevel > MaximumHearingLevelValue)
            {
                var originalLevel = hearingLevel;

                // Example: 130 becomes 120, and the warning records both the original and the
                // adjusted value.
                hearingLevel = Math.Min(Math.Max(hearingLevel, MinimumHearingLevelValue), MaximumHearingLevelValue);

                Logger.Warn(string.Format("Hearing level value of {0} is outside of allowed range of {1} to {2}; the value was adjusted to {3}.",
                    originalLevel, MinimumHearingLevelValue, MaximumHearingLevelValue, hearingLevel));
            }

            return hearingLevel;
        }
    }
}
