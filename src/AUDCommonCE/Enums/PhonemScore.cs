/*
 * Phoneme scores from zero to three, each value matching its name.
 */
namespace AUDCommonCE.Enums
{
  public enum PhonemScore { Zero, One, Two, Three }
}
