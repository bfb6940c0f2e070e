/*
 * Frequency view states, with Unknown at 0 as the default value.
 */
namespace AUDCommonCE.Enums
{
  public enum FrequencyViewState
  {
    Unknown = 0,
    Normal = 1,
    HighFrequency = 2,
    HighFrequencyZoom = 3
  }
}
