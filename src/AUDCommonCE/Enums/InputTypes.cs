/*
 * Input signal types; Undefined is -1, so Tone takes value 0.
 */
namespace AUDCommonCE.Enums
{
  public enum InputTypes
  {
    Undefined = -1,
    Tone,
    WarbleTone,
    NB,
    WN,
    SN,
    CD,
    MIC,
    Wavefile,
    TEN_Noise
  }
}
