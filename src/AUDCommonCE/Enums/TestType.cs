/*
 * Test types; Undefined is -1, Tone starts at 1, and SpeechAudiometry aliases Speech.
 */
namespace AUDCommonCE.Enums
{
  public enum TestType
  {
    Undefined = -1,
    Tone = 1,
    Speech,
    MLD,
    Weber,
    SISI,
    HLS,
    MHA,
    Knaster,
    QuickSIN,
    HighFrequency,
    TEN,
    ABLB,
    ToneDecay,
    BkbSin,
    SpeechAudiometry = Speech,
  }
}
