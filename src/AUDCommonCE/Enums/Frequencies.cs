/*
 * Selects which frequency set to use: displayed or valid test frequencies.
 */
namespace AUDCommonCE.Enums
{
  public enum Frequencies { DisplayedFrequencies, ValidTestFrequencies }
}
