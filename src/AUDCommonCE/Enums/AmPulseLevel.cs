/*
 * Pulse levels whose numeric values equal their names, skipping three and four.
 */
namespace AUDCommonCE.Enums
{
  public enum AmPulseLevel
  {
    Zero = 0,
    One = 1,
    Two = 2,
    Five = 5,
  }

}
