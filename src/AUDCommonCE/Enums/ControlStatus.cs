/*
 * Three-state flag where -1 means keep the current status unchanged.
 */
namespace AUDCommonCE.Enums
{
  public enum ControlStatus
  {
    KeepCurrentStatus = -1,
    False = 0,
    True = 1
  }

}
