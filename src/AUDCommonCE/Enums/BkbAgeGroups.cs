/*
 * Age groups, with Undefined at -1 so Adult starts at 0.
 */
namespace AUDCommonCE.Enums
{
  public enum BkbAgeGroups {Undefined = -1, Adult, Child56, Child710, Child1114 }
}
