namespace AUDCommonCE.Enums
{
  /// <summary>
  /// Stimulys type.
  /// </summary>
  public enum WaveSpeechStimulusType { MultiSyllabicNumber = 0, MultiSyllabicWord = 1, Sentence = 2, SingleSyllabicNumber = 3, SingleSyllabicWord = 4 }
}
