namespace AUDCommonCE.Enums
{
  /// <summary>
  /// Both, Bone, FF and InsertBoth are combined outputs next to the single-side values, not bit
  /// flags; Off is 9, not 0.
  /// </summary>
  public enum OutputChannel
  {
    Undefined = -1,
    Right = 0,
    Left = 1,
    Bone_Right = 2,
    Bone_Left = 3,
    FF1 = 4,
    FF2 = 5,
    InsertRight = 6,
    InsertLeft = 7,
    Insert_Mask = 8,
    Off = 9,
    Both = 10,
    Bone = 11,
    AudiometricHeadPhones = 12,
    HF_HLS_Sockets = 13,
    FF = 14,
    InsertBoth = 15,
    HF_Left = 16,
    HF_Right = 17,
    FF3 = 18,
    FF4 = 19,
  }
}
