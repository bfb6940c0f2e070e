/*
 * Presentation modes from -1; ContinuousTone and PulsedOrWarbled alias Cont and Pulsed.
 */
namespace AUDCommonCE.Enums
{
  public enum PresentationState
  {
    Undefined = -1,
    Manual,
    Reverse,
    Simultanious,
    Alternate,
    Cont,
    Pulsed,
    I1Cont,
    I1Pulsed,
    Off,
    Tone,
    ContinuousTone = Cont,
    PulsedOrWarbled = Pulsed,
  }
}
