/*
 * Channel selector; Channel1, Channel2 and Both alias Ch1, Ch2 and All.
 */
namespace AUDCommonCE.Enums
{
  public enum Channel
  {
    Unknown=-1,
    Ch1=0,
    Ch2=1,
    All=2,
    Channel1 = Ch1,
    Channel2 = Ch2,
    Both = All,
  }
}
