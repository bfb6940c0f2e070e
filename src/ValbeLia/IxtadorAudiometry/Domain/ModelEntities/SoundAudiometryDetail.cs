using ValbeLia.IxtadorAudiometry.Domain.Model;
using ValbeLia.IxtadorCore.Domain.Model;

namespace ValbeLia.IxtadorAudiometry.Domain.ModelEntities
{
    /// <summary>
    /// The result of a sound audiometry test at one frequency: the level found on the test ear
    /// and, when masking was used, the masking level on the other ear.
    /// </summary>
    public class SoundAudiometryDetail
    {
        public SoundAudiometryDetail(CompletionStatus completionStatus, Ear ear, Hertz frequency, Decibel testEarLevel,
                                     Decibel maskingEarLevel, ConductionType conductionType, TestType testType)
        {
            CompletionStatus = completionStatus;
            Ear = ear;
            Frequency = frequency;
            TestEarLevel = testEarLevel;
            MaskingEarLevel = maskingEarLevel;
            ConductionType = conductionType;
            TestType = testType;
        }

        public CompletionStatus CompletionStatus { get; private set; }

        public Ear Ear { get; private set; }

        public Hertz Frequency { get; private set; }

        public Decibel TestEarLevel { get; private set; }

        /// <summary>
        /// Null when the frequency was tested without masking.
        /// </summary>
        public Decibel MaskingEarLevel { get; private set; }

        public ConductionType ConductionType { get; private set; }

        public TestType TestType { get; private set; }
    }
}
