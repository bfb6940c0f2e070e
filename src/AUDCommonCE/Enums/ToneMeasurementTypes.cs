/*
 * Tone measurement types; Undefined is -1, so HL takes value 0.
 */
namespace AUDCommonCE.Enums
{
  public enum ToneMeasurementTypes { Undefined = -1, HL, MCL, UCL, Tinn }
}
