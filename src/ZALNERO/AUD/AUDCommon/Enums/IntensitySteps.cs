/*
 * Step sizes 0 to 2; One, Two, Five, FiveDb alias them.
 */
namespace ZALNERO.AUD.AUDCommon.Enums
{
  public enum IntensitySteps {One_dB = 0, Two_dB, Five_dB, One = One_dB, Two = Two_dB, Five = Five_dB, FiveDb = Five_dB }
}
