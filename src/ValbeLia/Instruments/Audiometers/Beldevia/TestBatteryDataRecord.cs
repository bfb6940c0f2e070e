/*
 * Parses one fixed-length, hex-encoded audiometer record into pure-tone audiometry tests and hands
 * them, as a test battery, to an optional callback. ProcessData first checks the length and the
 * type character. Then, for each ear and each of air, bone and sound-field conduction, it reads a
 * low-frequency and a high-frequency block; each frequency in a block occupies five 4-character
 * slots located by CalculateOffset. ToTestDetail decodes each slot, skipping untested points and
 * marking no-response ones. The Extract methods turn the surviving points into one SoundAudiometry
 * per ear, conduction type and band, or null when none remain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValbeLia.IxtadorAudiometry.Domain;
using ValbeLia.IxtadorAudiometry.Domain.Model;
using ValbeLia.IxtadorAudiometry.Domain.ModelEntities;
using ValbeLia.IxtadorAudiometry.IxtadorAudiometry.Domain.Model;
using ValbeLia.IxtadorCore.Domain.Model;
using ValbeLia.IxtadorCore.Domain.ModelEntities;
using ValbeLia.IxtadorCore.Domain.ModelProperties;
using ValbeLia.IxtadorCore.Framework;
using ValbeLia.Instruments.Audiometers.Model;

namespace ValbeLia.Instruments.Audiometers.Beldevia
{
    public class TestBatteryDataRecord : IRemoteRecord
    {
        /// <summary>
        /// The record must be exactly this many characters. Any other length makes ProcessData
        /// return 0 and consume nothing, and the same value is returned on success.
        /// </summary>
        public const int RecordLength = 1634;
        /// <summary>
        /// Every measured value is four hexadecimal characters, which DecodeValue parses as a
        /// signed 16-bit number.
        /// </summary>
        private const int FieldSize = 4;
        /// <summary>
        /// The left ear's low-frequency block starts at index 2, just after the type character
        /// checked at index 1.
        /// </summary>
        private const int LeftPureToneLowFrequenciesOffset = 2;
        /// <summary>
        /// The right ear's low-frequency block starts at this fixed index, which is not derived
        /// from the left ear's blocks. Those left blocks end at 242 + 180 = 422.
        /// </summary>
        private const int RightPureToneLowFrequenciesOffset = 816;
        private const int RecordTypeOffset = 1;
        private const char RecordTypeValue = '6';
        /// <summary>
        /// Characters per frequency: one 4-character slot per PureToneField member, so 5 × 4 = 20.
        /// Adding or removing an enum member changes this stride and shifts every computed offset.
        /// </summary>
        private static readonly int PureToneFieldsSize = Enum.GetValues(typeof (PureToneField)).Length*FieldSize;

        /// <summary>
        /// Frequencies in the order their 20-character groups appear in a low-frequency block.
        /// Entry i starts at blockOffset + 20 × i, so the 12 entries span 240 characters.
        /// </summary>
        private static readonly Hertz[] LowFrequencies = new[]
                                                             {
                                                                 FrequencyUtil.F125,
                                                                 FrequencyUtil.F250,
                                                                 FrequencyUtil.F500,
                                                                 FrequencyUtil.F750,
                                                                 FrequencyUtil.F1000,
                                                                 FrequencyUtil.F1500,
                                                                 FrequencyUtil.F2000,
                                                                 FrequencyUtil.F3000,
                                                                 FrequencyUtil.F4000,
                                                                 FrequencyUtil.F6000,
                                                                 FrequencyUtil.F8000,
                                                                 FrequencyUtil.F12000,
                                                             };

        /// <summary>
        /// High-frequency block order: 9 entries spanning 180 characters. 8000 Hz is also in the
        /// low list, so it is read from both blocks, into tests with different TestType.
        /// </summary>
        private static readonly Hertz[] HighFrequencies = new[]
                                                              {
                                                                  FrequencyUtil.F8000,
                                                                  FrequencyUtil.F9000,
                                                                  FrequencyUtil.F10000,
                                                                  FrequencyUtil.F11200,
                                                                  FrequencyUtil.F12500,
                                                                  FrequencyUtil.F14000,
                                                                  FrequencyUtil.F16000,
                                                                  FrequencyUtil.F18000,
                                                                  FrequencyUtil.F20000,
                                                              };

        /// <summary>
        /// 12 × 20 = 240, which puts the left high-frequency block at 2 + 240 = 242. Static
        /// initializers run in textual order, so these derived fields must stay below
        /// PureToneFieldsSize and LowFrequencies; otherwise they would see 0 or a null array.
        /// </summary>
        private static readonly int LeftPureToneLowFrequenciesSize = PureToneFieldsSize*LowFrequencies.Count();

// Offset of the first pure tone value in the record for high frequencies; for the left ear
        private static readonly int LeftPureToneHighFrequenciesOffset =
            LeftPureToneLowFrequenciesOffset + LeftPureToneLowFrequenciesSize;

        /// <summary>
        /// Same 240-character size as the left block, which places the right high-frequency block
        /// at 816 + 240 = 1056, ending at 1235.
        /// </summary>
        private static readonly int RightPureToneLowFrequenciesSize = PureToneFieldsSize*LowFrequencies.Count();

// Offset of the first pure tone value in the record for high frequencies; for the right ear
        private static readonly int RightPureToneHighFrequenciesOffset = RightPureToneLowFrequenciesOffset +
                                                                         RightPureToneLowFrequenciesSize;

        /// <summary>
        /// Wrapped in a ShortText and attached to every created test.
        /// </summary>
        private readonly string deviceDescription;
        /// <summary>
        /// Optional factory whose non-null result takes precedence over the bone vibrator encoded
        /// in the record.
        /// </summary>
        private readonly Func<BoneVibrator> specificBoneConductor;
        /// <summary>
        /// Optional receiver of the assembled battery. When it is null, parsing still runs and the
        /// result is discarded.
        /// </summary>
        private readonly AudiometerTestBatteryChangeHandler audiometerTestBatteryChangeHandler;

        /// <summary>
        /// The handler and the bone vibrator factory may both be null; each use checks for that.
        /// </summary>
        public TestBatteryDataRecord(string deviceDescription, AudiometerTestBatteryChangeHandler testBatteryChangeHandler, Func<BoneVibrator> specificBoneConductor)
        {
            this.deviceDescription = deviceDescription;
            audiometerTestBatteryChangeHandler = testBatteryChangeHandler;
            this.specificBoneConductor = specificBoneConductor;
        }

        #region Nested type: PureToneField

        /// <summary>
        /// Slot index within each frequency's 20-character group, so a field's slot starts at
        /// (int)field × 4. Sound field has no masking slot and is read through the single-value
        /// overloads.
        /// </summary>
        private enum PureToneField
        {
            AirConductionThresholdTestEar = 0,
            AirConductionThresholdMaskingEar = 1,
            BoneConductionThresholdTestEar = 2,
            BoneConductionThresholdMaskingEar = 3,
            SoundField = 4,
        }

        #endregion

        #region IRemoteRecord Members

        /// <summary>
        /// Returns RecordLength when the record is recognized and parsed, and 0 when it is
        /// rejected. A slot holding non-hex text makes DecodeValue throw, and that exception leaves
        /// this method before the handler is called.
        /// </summary>
        public int ProcessData(string record)
        {
            // The length check runs first, so ElementAt(1) is only reached on a 1634-character
            // string and cannot go out of range.
            if (record.Length != RecordLength || record.ElementAt(RecordTypeOffset) != RecordTypeValue)
            {
                return 0;
            }
            List<Audiometry> tests = new List<Audiometry>();
            // Right-ear results are added before left-ear ones. Up to 12 tests are collected (2
            // ears × 3 conduction types × 2 bands), with null for any combination that had no
            // measured point.
            foreach (Ear ear in new[] {Ear.Right, Ear.Left})
            {
                tests.Add(ExtractPureToneLowFrequencyTest(record, ear, ConductionType.Air));
                tests.Add(ExtractPureToneHighFrequencyTest(record, ear, ConductionType.Air));
                tests.Add(ExtractPureToneLowFrequencyTest(record, ear, ConductionType.Bone));
                tests.Add(ExtractPureToneHighFrequencyTest(record, ear, ConductionType.Bone));
                tests.Add(ExtractPureToneLowFrequencyTest(record, ear, ConductionType.SoundField));
                tests.Add(ExtractPureToneHighFrequencyTest(record, ear, ConductionType.SoundField));
            }
            // Drops combinations without usable data, so the battery is empty if every slot was
            // untested.
            List<Audiometry> audiometricTests = tests.Where(test => test != null).ToList();
            foreach (Audiometry test in audiometricTests)
            {
                // The audiometer type is set here, once for all surviving tests, rather than
                // inside the Extract methods.
                test.OriginatingAudiometer = AudiometerType.Beldevia;
            }
            if (audiometerTestBatteryChangeHandler != null)
                audiometerTestBatteryChangeHandler(new TestBattery<Audiometry>(audiometricTests, null, null, Guid.Empty));
            // Success always consumes the whole record length, whether or not any test survived
            // filtering.
            return RecordLength;
        }

        #endregion

        /// <summary>
        /// Any ear value other than Left, Right included, maps to the right-ear block.
        /// </summary>
        private static int GetLowFrequenciesOffset(Ear ear)
        {
            return (ear == Ear.Left ? LeftPureToneLowFrequenciesOffset : RightPureToneLowFrequenciesOffset);
        }

        private static int GetHighFrequenciesOffset(Ear ear)
        {
            return (ear == Ear.Left ? LeftPureToneHighFrequenciesOffset : RightPureToneHighFrequenciesOffset);
        }

        /// <summary>
        /// Builds the low-band test for one ear and conduction type. Air and bone read a test-ear
        /// and a masking-ear slot per frequency, while sound field reads only its own slot. Any
        /// other conduction type leaves testDetails null and yields null.
        /// </summary>
        private SoundAudiometry ExtractPureToneLowFrequencyTest(string record, Ear ear, ConductionType conductionType)
        {
            TestType type = TestType.PureToneLowFrequency;
            // Air and sound-field tests keep the enumeration's default vibrator; only the bone
            // branch replaces it.
            BoneVibrator boneVibrator = Enumeration<BoneVibrator>.DefaultValue;
            List<SoundAudiometryDetail> testDetails = null;
            if (conductionType == ConductionType.Air)
                testDetails = ExtractPureToneTestDetails(record, GetLowFrequenciesOffset(ear), LowFrequencies,
                                                         PureToneField.AirConductionThresholdTestEar, PureToneField.AirConductionThresholdMaskingEar, ear, conductionType,
                                                         type);
            else if (conductionType == ConductionType.Bone)
            {
                testDetails = ExtractPureToneTestDetails(record, GetLowFrequenciesOffset(ear), LowFrequencies,
                                                         PureToneField.BoneConductionThresholdTestEar, PureToneField.BoneConductionThresholdMaskingEar, ear, conductionType,
                                                         type);
                // The vibrator is read after the details, even when none were found; in that case
                // the null return below drops it.
                boneVibrator = ExtractBoneVibratorCalibration(record);
            }
            else if (conductionType == ConductionType.SoundField)
                testDetails = ExtractPureToneTestDetails(record, GetLowFrequenciesOffset(ear), LowFrequencies,
                                                         PureToneField.SoundField, ear, conductionType, type);
            // A test with no tested frequencies is reported as null rather than empty, and
            // ProcessData filters it out.
            if (testDetails == null || testDetails.Count == 0)
            {
                return null;
            }

            // All created tests are hearing-level, unaided, tone-stimulus measurements; only
            // conduction, ear, band and vibrator vary between them.
            SoundAudiometry test = SoundAudiometryUtil.CreateSoundAudiometry(MeasurementType.HearingLevel,
                                                                             conductionType, Assist.Unaided, ear, type,
                                                                             boneVibrator, null,
                                                                             new ShortText(deviceDescription),
                                                                             Stimulus.Tone);
            test.Add(testDetails);
            test.SII = null;
            return test;
        }

        /// <summary>
        /// Same flow as the low-band method, but using the high-frequency offsets and list. SII is
        /// not assigned here after Add.
        /// </summary>
        private SoundAudiometry ExtractPureToneHighFrequencyTest(string record, Ear ear, ConductionType conductionType)
        {
            TestType type = TestType.PureToneHighFrequency;
            BoneVibrator boneVibrator = Enumeration<BoneVibrator>.DefaultValue;
            List<SoundAudiometryDetail> testDetails = null;
            if (conductionType == ConductionType.Air)
                testDetails = ExtractPureToneTestDetails(record, GetHighFrequenciesOffset(ear), HighFrequencies,
                                                         PureToneField.AirConductionThresholdTestEar, PureToneField.AirConductionThresholdMaskingEar, ear, conductionType,
                                                         type);
            else if (conductionType == ConductionType.Bone)
            {
                testDetails = ExtractPureToneTestDetails(record, GetHighFrequenciesOffset(ear), HighFrequencies,
                                                         PureToneField.BoneConductionThresholdTestEar, PureToneField.BoneConductionThresholdMaskingEar, ear, conductionType,
                                                         type);
                boneVibrator = ExtractBoneVibratorCalibration(record);
            }
            else if (conductionType == ConductionType.SoundField)
                testDetails = ExtractPureToneTestDetails(record, GetHighFrequenciesOffset(ear), HighFrequencies,
                                                         PureToneField.SoundField, ear, conductionType, type);
            if (testDetails == null || testDetails.Count == 0)
            {
                return null;
            }

            SoundAudiometry test = SoundAudiometryUtil.CreateSoundAudiometry(MeasurementType.HearingLevel,
                                                                             conductionType, Assist.Unaided, ear, type,
                                                                             boneVibrator, null,
                                                                             new ShortText(deviceDescription),
                                                                             Stimulus.Tone);
            test.Add(testDetails);
            return test;
        }

        /// <summary>
        /// Prefers the injected factory. When the factory is absent or returns null, characters
        /// 422–423 decide the result; they sit right after the left ear's high-frequency block (242
        /// + 180 = 422).
        /// </summary>
        private BoneVibrator ExtractBoneVibratorCalibration(string record)
        {
            if (specificBoneConductor != null)
            {
                BoneVibrator boneVibrator = specificBoneConductor();
                if (boneVibrator != null)
                    return boneVibrator;
            }
            // Only the exact text " 0" selects Forehead; anything else, including "00" or "0 ",
            // selects Mastoid.
            if (!record.Substring(422, 2).Equals(" 0"))
                return BoneVibrator.Mastoid;
            return BoneVibrator.Forehead;         
        }

        /// <summary>
        /// Reads the test-ear and masking-ear slots for every frequency of one block and keeps, in
        /// frequency order, the points that ToTestDetail does not reject.
        /// </summary>
        private static List<SoundAudiometryDetail> ExtractPureToneTestDetails(string record, int recordOffset, Hertz[] frequencies,
                                                                              PureToneField testEarPureToneField, PureToneField maskingEarPureToneField, Ear ear,
                                                                              ConductionType conductionType, TestType testType)
        {
            List<SoundAudiometryDetail> testDetails = new List<SoundAudiometryDetail>();
            for (int frequencyIndex = 0; frequencyIndex < frequencies.Length; frequencyIndex++)
            {
                // Substring throws if an offset plus 4 runs past the record, so block offsets and
                // list lengths must keep every slot inside the 1634 characters.
                string testEarEncodedValue =
                    record.Substring(CalculateOffset(frequencyIndex, recordOffset, testEarPureToneField), FieldSize);
                string maskingEarEncodedValue =
                    record.Substring(CalculateOffset(frequencyIndex, recordOffset, maskingEarPureToneField), FieldSize);
                SoundAudiometryDetail testDetail = ToTestDetail(testEarEncodedValue, maskingEarEncodedValue, ear,
                                                                frequencies[frequencyIndex],
                                                                conductionType, testType);
                if (testDetail != null)
                {
                    testDetails.Add(testDetail);
                }
            }
            return testDetails;
        }

        /// <summary>
        /// Single-slot variant used for sound field: no masking value is read, so each detail's
        /// masking sensation is null.
        /// </summary>
        private static List<SoundAudiometryDetail> ExtractPureToneTestDetails(string record, int recordOffset,
                                                                              Hertz[] frequencies,
                                                                              PureToneField testEarPureToneField, Ear ear, ConductionType conductionType, TestType testType)
        {
            List<SoundAudiometryDetail> testDetails = new List<SoundAudiometryDetail>();
            for (int frequencyIndex = 0; frequencyIndex < frequencies.Length; frequencyIndex++)
            {
                string testEarEncodedValue =
                    record.Substring(CalculateOffset(frequencyIndex, recordOffset, testEarPureToneField), FieldSize);
                SoundAudiometryDetail testDetail = ToTestDetail(testEarEncodedValue, ear, frequencies[frequencyIndex],
                                                                conductionType, testType);
                if (testDetail != null)
                {
                    testDetails.Add(testDetail);
                }
            }
            return testDetails;
        }

        /// <summary>
        /// Example: left low block (offset 2), frequency index 2 (500 Hz) and
        /// BoneConductionThresholdTestEar (slot 2) give 2 + 2 × 20 + 2 × 4 = 50, so characters
        /// 50–53 are read.
        /// </summary>
        private static int CalculateOffset(int frequencyIndex, int recordOffset, PureToneField pureToneField)
        {
            return recordOffset + (frequencyIndex*PureToneFieldsSize) + ((int) pureToneField*FieldSize);
        }

        /// <summary>
        /// Hex "8000" and "7FFF" parse to Int16.MinValue and Int16.MaxValue; either value marks the
        /// point as not tested.
        /// </summary>
        private static bool IsNotTestedValue(int value)
        {
            return (value == Int16.MinValue || value == Int16.MaxValue);
        }

        private static bool IsNoResponseValue(int value)
        {
            // Raw values from 260 to 540 inclusive are treated as no-response markers, so a raw
            // value in this range is never reported as Successful.
            return (value >= 260 && value <= 540);
        }

        private static int DecodeNoResponseValue(int value)
        {
            // Subtracts 300. For example, raw 400 becomes 100, which ToTestDetail halves to 50 dB,
            // while raw 260 becomes -40, i.e. -20 dB.
            return value - 300;
        }

        private static int DecodeValue(string value)
        {
            // HexNumber parsing into Int16 reads "FFFF" as -1 and "8000" as -32768, so negative
            // levels can occur. Non-hex characters throw FormatException.
            return Int16.Parse(value, System.Globalization.NumberStyles.HexNumber);
        }

        /// <summary>
        /// Returns null when the test-ear slot is untested. Otherwise it returns a detail whose
        /// levels are raw values in half-decibel steps; for example, hex "0050" = 80 gives 40 dB.
        /// </summary>
        private static SoundAudiometryDetail ToTestDetail(string testEarEncodedValue, string maskingEarEncodedValue,
                                                          Ear ear, Hertz frequency, ConductionType conductionType, TestType testType)
        {
            int testEarValue = DecodeValue(testEarEncodedValue);
            if (IsNotTestedValue(testEarValue))
            {
                return null;
            }
            CompletionStatus completionStatus = CompletionStatus.Successful;
            Decibel testEarSensation = null;
            if (IsNoResponseValue(testEarValue))
            {
                completionStatus = CompletionStatus.NoResponse;
                testEarValue = DecodeNoResponseValue(testEarValue);
            }
            testEarSensation = new Decibel(testEarValue/2.0);
            Decibel maskingEarSensation = null;
            // An untested masking slot leaves the masking level null. A no-response masking value
            // turns the whole detail into NoResponse, even when the test-ear value was a normal
            // threshold.
            int maskingEarValue = DecodeValue(maskingEarEncodedValue);
            if (!IsNotTestedValue(maskingEarValue))
            {
                if (IsNoResponseValue(maskingEarValue))
                {
                    completionStatus = CompletionStatus.NoResponse;
                    maskingEarValue = DecodeNoResponseValue(maskingEarValue);
                }
                maskingEarSensation = new Decibel(maskingEarValue/2.0);
            }
            return new SoundAudiometryDetail(completionStatus, ear, frequency, testEarSensation,
                                             maskingEarSensation, conductionType, testType);
        }

        /// <summary>
        /// Same decoding as the masking overload, applied to one slot; the detail gets a null
        /// masking sensation.
        /// </summary>
        private static SoundAudiometryDetail ToTestDetail(string testEarEncodedValue,
                                                          Ear ear, Hertz frequency, ConductionType conductionType, TestType testType)
        {
            int testEarValue = DecodeValue(testEarEncodedValue);
            if (IsNotTestedValue(testEarValue))
            {
                return null;
            }
            CompletionStatus completionStatus = CompletionStatus.Successful;
            Decibel testEarSensation = null;
            if (IsNoResponseValue(testEarValue))
            {
                completionStatus = CompletionStatus.NoResponse;
                testEarValue = DecodeNoResponseValue(testEarValue);
            }
            testEarSensation = new Decibel(testEarValue / 2.0);
            return new SoundAudiometryDetail(completionStatus, ear, frequency, testEarSensation,
                                             null, conductionType, testType);
        }
    }
}
