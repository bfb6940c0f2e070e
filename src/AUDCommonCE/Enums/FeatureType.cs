/*
 * Feature identifiers numbered explicitly from 0 to 17, with Undefined at 0 so a
 * default-initialised field reads as Undefined.
 */
namespace AUDCommonCE.Enums
{
  public enum FeatureType
  {
    Undefined                 = 0,
    /// <summary>
    /// Each value is written out, so inserting a member does not shift the numbers of the others.
    /// </summary>
    ISF440                    = 1,
    MultiFrequency            = 2,
    TEN                       = 3,
    ClinicalVersion           = 4,
    KeyboardAttached          = 5,
    CallistoHardware          = 6,
    AffinityEquinoxHardware   = 7,
    FixedProtocol             = 8,
    ProgrammableKeyboard      = 9,
    HighFrequency             = 10,
    ShowLevelCalibrationForTalkforward    = 11,
    TransferMode                          = 12,
    OnlineMode                            = 13,
    PcControledMode                       = 14,
    Ledindicator                          = 15,
    LiveVoiceFilterring                   = 16,
    WaveRecordingCapebilety               = 17,
  }
}
