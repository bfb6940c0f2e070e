/*
 * Two speech source sides, A at 0 and B at 1.
 */
namespace AUDCommonCE.Enums
{
  public enum SpeechSourceSide { A = 0, B }
}
