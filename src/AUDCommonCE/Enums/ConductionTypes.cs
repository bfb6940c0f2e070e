/*
 * Conduction types numbered 0 to 7; BC_Direct is an alias of BC.
 */
namespace AUDCommonCE.Enums
{
  public enum ConductionTypes
  {
    AC = 0,
    BC = 1,
    FF = 2,
    IP = 3,
    None = 4,
    HiFreqPhone = 5,
    BCForeHead = 6,
    Headphone_Bone = 7,
    BC_Direct = BC,
  }
}
