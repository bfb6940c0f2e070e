/*
 * Holds three fixed per-frequency tables keyed 250, 500, 1000, 2000, 4000 and 8000, and returns
 * single entries by exact frequency. The static constructor creates and fills all three tables
 * once, before any getter can run, and nothing changes them afterwards. Each getter scans its
 * table for an exact key match and returns double.MinValue when none is found, so callers must
 * check for that value rather than expect an exception.
 */
namespace AUDCommonCE
{
  using System.Collections.Generic;

  /// <summary>
  /// Class holding values for SII calculation;
  /// see also ICRDocument ANS S3.5-1997
  /// section 3.5 Band importance functions (the values) for octave bands
  /// section A.4.2.2 Vc-50HRS and VD for normal voice effort for an MA noise spectrum at 35 dB in ears with normal threshold.
  /// section 5.11.2 Monaural test, reference internal noise spectrum.
  /// </summary>
  public static class SIIConstance
  {
    private static readonly Dictionary<int, double> bandImportanceOctave;
    private static readonly Dictionary<int, double> vocalEffortNormalSpeech;
    private static readonly Dictionary<int, double> refInternalNoiseSpectrum;

    /// <summary>
    /// The order of the three Init calls does not matter; each fills only its own dictionary.
    /// </summary>
    static SIIConstance()
    {
      // Adding a duplicate key in any Init method would throw here, leaving the whole class
      // unusable.
      bandImportanceOctave = new Dictionary<int, double>();
      vocalEffortNormalSpeech = new Dictionary<int, double>();
      refInternalNoiseSpectrum = new Dictionary<int, double>();

      InitiBandImportanceOctave();
      InitVocalEffortNormalSpeech();
      InitRefInternalNoiseSpectrum();
    }

    public static double GetRefInternalNoiseSpectrum(int frequency)
    {
      double? value = null;
      foreach (var pair in refInternalNoiseSpectrum)
      {
        if (pair.Key == frequency)
        {
          value = pair.Value;
          break;
        }
      }
      // Example: a lookup of 3000 finds no key and returns double.MinValue, while 1000 returns
      // -12.5.
      return value ?? double.MinValue;
    }

    public static double GetVocalEffort(int frequency)
    {
      double? value = null;
      foreach (var pair in vocalEffortNormalSpeech)
      {
        if (pair.Key == frequency)
        {
          value = pair.Value;
          break;
        }
      }
      return value ?? double.MinValue;
    }

    public static double GetBandImportance(int frequency)
    {
      double? value = null;
      foreach (var pair in bandImportanceOctave)
      {
        if (pair.Key == frequency)
        {
          value = pair.Value;
          break;
        }
      }
      return value ?? double.MinValue;
    }

    private static void InitRefInternalNoiseSpectrum()
    {
      refInternalNoiseSpectrum.Add(250, -3.9);
      refInternalNoiseSpectrum.Add(500, -9.7);
      refInternalNoiseSpectrum.Add(1000, -12.5);
      refInternalNoiseSpectrum.Add(2000, -17.7);
      refInternalNoiseSpectrum.Add(4000, -25.9);
      refInternalNoiseSpectrum.Add(8000, -7.1);
    }

    private static void InitVocalEffortNormalSpeech()
    {
      vocalEffortNormalSpeech.Add(250, 34.75);
      vocalEffortNormalSpeech.Add(500, 34.27);
      vocalEffortNormalSpeech.Add(1000, 25.01);
      vocalEffortNormalSpeech.Add(2000, 17.32);
      vocalEffortNormalSpeech.Add(4000, 9.33);
      vocalEffortNormalSpeech.Add(8000, 1.13);
    }

    private static void InitiBandImportanceOctave()
    {
      // The six importance weights add to exactly 1.0000: 0.0617 + 0.1671 + 0.2373 + 0.2648 +
      // 0.2142 + 0.0549.
      bandImportanceOctave.Add(250, 0.0617);
      bandImportanceOctave.Add(500, 0.1671);
      bandImportanceOctave.Add(1000, 0.2373);
      bandImportanceOctave.Add(2000, 0.2648);
      bandImportanceOctave.Add(4000, 0.2142);
      bandImportanceOctave.Add(8000, 0.0549);
    }
  }
}
