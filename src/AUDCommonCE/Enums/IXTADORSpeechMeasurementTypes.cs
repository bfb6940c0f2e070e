/*
 * Speech measurement types from -1; NONE, WRS_S and WRS_M alias earlier members.
 */
namespace AUDCommonCE.Enums
{
  public enum IXTADORSpeechMeasurementTypes
  {
    Undefined = -1,
    SRT,
    SDT,
    WRS,
    SRS,
    MCL,
    UCL,
    WRSS,
    WRSM,
    QuickSin,
    SRSA,
    BKBSIN,
    NONE = Undefined,
    WRS_S = WRSS,
    WRS_M = WRSM,
  }
}
