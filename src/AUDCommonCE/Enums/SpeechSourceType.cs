/*
 * Speech source kinds; CD aliases External and NONE aliases Undefined.
 */
namespace AUDCommonCE.Enums
{
  public enum SpeechSourceType { Undefined = -1, Internal, External, CD = External, NONE = Undefined }
}
