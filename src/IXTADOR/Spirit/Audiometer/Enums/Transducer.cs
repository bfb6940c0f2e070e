/*
 * Transducer kinds from -1; many aliases share values, e.g. Air is Phone, Vibrator_Mastoid is
 * Insert.
 */
namespace IXTADOR.Spirit.Audiometer.Enums
{
  public enum Transducer { Undefined = -1, Phone, Bone, BoneForehead, Speaker, Insert, HFPhone, SoundField, None = Undefined, _Undefined = Undefined, Air = Phone, BoneMastoid = Bone, FieldSpeaker = Speaker, FreeFieldSpeaker = Speaker, Vibrator_Mastoid = Insert, HighFrequencyPhone = HFPhone, Overhead = HFPhone }
}
