/*
 * Octave fractions from 1/24 to 1/2, numbered 0 to 4.
 */
namespace AUDCommonCE.Enums
{
  public enum MultiFrequencyResolution { Octave_1_24, Octave_1_12, Octave_1_6, Octave_1_3, Octave_1_2 }
}
