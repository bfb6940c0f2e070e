namespace IXTADOR.Spirit.Audiometer.Enums
{
  /// <summary>
  /// Undefined is -1, so the default value 0 is Phone.
  /// </summary>
  public enum Transducer { Undefined = -1, Phone, Bone, BoneForehead, Speaker, Insert, HFPhone }
}
