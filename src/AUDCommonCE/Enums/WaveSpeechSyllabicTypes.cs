using System;

namespace AUDCommonCE.Enums
{
  /// <summary>
  /// Holds syllable types for wave speach test.
  /// </summary>
  public enum WaveSpeechSyllabicTypes { Undefined = -1, Multi = 0, Single, TrueWord }
}
