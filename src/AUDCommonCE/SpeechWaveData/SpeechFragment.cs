/*
 * Fragment play states and the callback signature reporting a fragment's new state.
 */
using AUDCommonCE.Enums;

namespace AUDCommonCE.SpeechWaveData
{
  public enum SpeechFragmentState { Undefined = 0, Playing, Played, Heard, NotHeard }

  public delegate void SpeechFragmentStateChangedDelegate(SpeechFragment sender, SpeechFragmentState state);

}
