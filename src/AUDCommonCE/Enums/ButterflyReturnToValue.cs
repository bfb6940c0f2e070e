/*
 * Two choices for the value returned to: default or threshold intensity.
 */
namespace AUDCommonCE.Enums
{
  public enum ButterflyReturnToValue
  {
    DefaultIntensity = 0,
    ThressholdIntensity = 1,
  }
}
