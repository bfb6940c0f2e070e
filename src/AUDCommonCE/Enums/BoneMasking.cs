/*
 * Bone masking choices; BehindHeadphones and AutoOff are aliases sharing existing values.
 */
namespace AUDCommonCE.Enums
{
  public enum BoneMasking { InsertMasking, InsertPhones, HeadPhones, Off, BehindHeadphones = InsertMasking, AutoOff = Off }
}
