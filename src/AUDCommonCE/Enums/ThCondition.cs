/*
 * Conditions; None aliases Undefined at -1, and Unaided is 0.
 */
namespace AUDCommonCE.Enums
{
  public enum ThCondition
  {
    Undefined = -1,
    Unaided = 0,
    HearingAid,
    CochlearImplant,
    None = Undefined,
  }
}
