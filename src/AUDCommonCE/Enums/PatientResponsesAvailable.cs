/*
 * Number of patient responses available; TWO is an alias of Two.
 */
namespace AUDCommonCE.Enums
{
  public enum PatientResponsesAvailable
  {
    Zero = 0,
    One = 1,
    Two = 2,
    TWO = Two,
  }
}
