/*
 * Speech material kinds; Unknown is -1, so Words takes value 0.
 */
namespace AUDCommonCE.Enums
{
  public enum SpeechMaterial { Unknown = -1, Words, Numbers, Sentences, All, QuickSIN, BkbSIN }
}
