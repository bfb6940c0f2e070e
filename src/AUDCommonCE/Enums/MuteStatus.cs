namespace AUDCommonCE.Enums
{
  /// <summary>
  /// If Status is <see cref="Muted" />, sound can not be produced through this channel on this level.
  /// If Status is <see cref="NotMuted" /> sound can be produced through this channel on this level.
  /// </summary>
  public enum MuteStatus
  {
    /// <summary>
    /// Sound can not be produced through this channel on this level.
    /// </summary>
    Muted = 0,
    /// <summary>
    /// Sound can be produced through this channel on this level.
    /// </summary>
    NotMuted = 1
  }
}
