/*
 * Wave speech running modes numbered 0 to 3, Manual being the default.
 */
namespace AUDCommonCE.Enums
{
  public enum WaveSpeechRunningMode
  {
    Manual,
    TimeOut,
    AutoPlay,
    WaitForAnswar,
  }
}
