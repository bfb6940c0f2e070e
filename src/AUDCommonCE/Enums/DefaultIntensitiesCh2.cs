/*
 * Channel 2 default intensity choices; MatchedToCh1 implicitly takes value 4.
 */
namespace AUDCommonCE.Enums
{
  public enum DefaultIntensitiesCh2
  {
    Off = 0,
    Zero = 1,
    Five = 2,
    Ten = 3,
    MatchedToCh1,
  }
}
