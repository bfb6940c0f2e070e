/*
 * Bit flags mixing path, noise type and RED method; NoMasking and Narrowband are aliases.
 */
namespace AUDCommonCE.Enums
{
  [System.Flags]
  public enum Masking
  {
    None = 0,
    AC = 1,
    BC = 2,
    FF = 4,
    IP = 8,
    NarrowBandNoise = 16,
    WhiteNoise = 32,
    SpeechNoise = 64,
    PureToneNoise = 128,
    MaskerTone = 256,
    REDByTrial = 512,
    REDByCalculation = 1024,
    NoMasking = None,
    Narrowband = NarrowBandNoise,
  }
}
