/*
 * Running states start at 1; default value 0 has no name.
 */
namespace AUDCommonCE.Enums
{
  public enum TestRunningState { Started = 1, Stopped }
}
