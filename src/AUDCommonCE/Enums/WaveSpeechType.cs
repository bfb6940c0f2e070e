using System;

namespace AUDCommonCE.Enums
{
  /// <summary>
  /// Type of speech test.
  /// </summary>
  public enum WaveSpeechType { Undefined = -1, Numbers = 0, Words, Sentences, QuickSIN, BkbSIN, Amtas, SingleWord = Words }
}
