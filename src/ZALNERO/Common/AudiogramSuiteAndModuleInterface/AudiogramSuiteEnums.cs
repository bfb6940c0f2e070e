/*
 * Enumerations for audiogram measurement kinds, plot styling, threshold outcomes and frequency
 * step modes; most reserve -1 for Undefined.
 */
namespace ZALNERO.Common.AudiogramSuiteAndModuleInterface
{
    public enum MeasurementTypes {Undefined=-1, HL = 0, MCL = 1, UCL = 2, SDS1 = 3, SDS2 = 4, SDS3 = 5, SRT = 6, TT = 7};
    /// <summary>
    /// WR1 to WR3 share the values 3 to 5 with SDS1 to SDS3, but SRT is 0 here and 6 in
    /// MeasurementTypes.
    /// </summary>
    public enum SpeechMeasurementTypes {Undefined = -1, SRT=0, WR1 = 3, WR2 = 4, WR3 = 5};
    public enum LineTypes {Solid, Dashed, Dotted, None};
    public enum SecondarySymbolUsage { DontUseSecondary, UseSecondary,  UsingSecondaryButHideIt};

    /// <summary>
    /// NONE aliases Undefined, so -1 may print as either name.
    /// </summary>
    public enum SubMeasurementTypes { Undefined=-1, HL = 0, MCL = 1, UCL = 2, TT = 3, WR1 = 4, WR2 = 5, WR3 = 6, TENNoise = 7, MCLBlack = 8, UCLBlack = 9, HlSpeakerBilateral = 10, Tinn = 11, TinnBlack = 12, NONE = Undefined };
    public enum ThresholdStatus { Undefined=-1, Heard = 0, NotHeard = 1, NoReaction = 2, HeardCenter = 3, HeardRight = 4, HeardLeft = 5, CouldNotTest = 6, DidNotTest = 7 };
    public enum FineHzMode {
        Undefined=-1, FineHzStandard = 0,
        /// <summary>
        /// These number on from 1 in listed order, so FineHz1X3 is 1 and FineHz1X2 is 7.
        /// </summary>
        FineHz1X3, FineHz1X6, FineHz1X12, FineHz1X24, FineHz1X48, FineHz1X2, FineHz1X4, FineHz1X8, FineHz1X16, FineHz1X32, FineHz1X64, FineHzSingleHz, FineHzMusicalKeyboardForFun
    };
}
