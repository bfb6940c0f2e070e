namespace AUDCommonCE.Enums
{
  // Do not change order !!
  public enum NormType { Phone = 0, FF, FreeField = FF }
}
