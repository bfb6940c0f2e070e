namespace AUDCommonCE
{
  /// <summary>
  /// Returns Value defined by point/table value.
  /// </summary>
  /// <typeparam name="T">Data type of Tables values.</typeparam>
  /// <param name="point">Desired reference point.</param>
  /// <returns>value for the desired reference point.</returns>
  public delegate double GetValueDelegate<T>(T point);
}
