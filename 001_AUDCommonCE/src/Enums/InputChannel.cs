namespace AUDCommonCE.Enums
{
  /// <summary>
  /// Undefined is -1; values are positional, so adding a member anywhere but the end renumbers the
  /// members after it.
  /// </summary>
  public enum InputChannel
  {
    Undefined = -1,
    Tone,
    Wable_tone,
    NB,
    WN,
    TEN_Noise,
    Mic1,
    Mic2,
    CD1,
    CD2,
    SN,
    Wavefile,
    Wavefile1,
    Wavefile2,
    KnasterNoise,
    Mic3,
    Pediatric_Noise,
    TalkForward
  }
}
