/*
 * Jump strategies; None is 0, followed by Butterfly and Bottom.
 */
namespace AUDCommonCE.Enums
{
  public enum JumpStrategy { None = 0, Butterfly, Bottom }
}
