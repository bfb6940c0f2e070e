/*
 * Builds a sound audiometry test from the values that describe it in one call, leaving the
 * per-frequency results to be added afterwards with Add.
 */
using ValbeLia.IxtadorAudiometry.Domain.Model;
using ValbeLia.IxtadorAudiometry.Domain.ModelEntities;
using ValbeLia.IxtadorCore.Domain.Model;
using ValbeLia.IxtadorCore.Domain.ModelProperties;

namespace ValbeLia.IxtadorAudiometry.Domain
{
    public static class SoundAudiometryUtil
    {
        /// <summary>
        /// A new test with no details; the caller adds the per-frequency results.
        /// </summary>
        public static SoundAudiometry CreateSoundAudiometry(MeasurementType measurementType, ConductionType conductionType,
                                                            Assist assist, Ear ear, TestType testType,
                                                            BoneVibrator boneVibrator, Transducer transducer,
                                                            ShortText instrumentDescription, Stimulus stimulus)
        {
            // The object initializer sets each property after the parameterless constructor runs,
            // so the test starts with an empty detail list and SII left null; the ShortText is
            // cast to string because InstrumentDescription, inherited from Test, holds a string.
            return new SoundAudiometry
                {
                    MeasurementType = measurementType,
                    ConductionType = conductionType,
                    Assist = assist,
                    Ear = ear,
                    TestType = testType,
                    BoneVibrator = boneVibrator,
                    Transducer = transducer,
                    InstrumentDescription = (string)instrumentDescription,
                    Stimulus = stimulus,
                };
        }
    }
}
