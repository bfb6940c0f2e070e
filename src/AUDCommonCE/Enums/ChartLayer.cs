/*
 * Chart layers: Graf is 0, other layers negative; -5 has no name.
 */
namespace AUDCommonCE.Enums
{
  public enum ChartLayer
  {
    Graf = 0,
    Phonemes = -1,
    SoundExamples = -2,
    BannanaOverlay = -3,
    SeverityOverlay = -4,
    MaxTestableValues = -6
  }
}
