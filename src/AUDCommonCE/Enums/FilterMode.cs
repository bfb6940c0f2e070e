/*
 * Filter modes; ANSISPEC follows Non_Linear and so takes value 3.
 */
namespace AUDCommonCE.Enums
{
  public enum FilterMode
  {
    Linear = 0,
    FF_Equiv = 1,
    Non_Linear = 2,
    ANSISPEC,
  }
}
