namespace AUDCommonCE.SpeechWaveData
{
  using System.Collections.Generic;
  using System.Xml;
  using AUDCommonCE.Enums;

  /// <summary>
  /// SpeechTrack contains several speech-fragments.
  /// This class is used to prepare speech testing.
  /// </summary>
  public class SpeechTrack
  {
    /// <summary>
    /// Name of this speech track. Used when saving speech test.
    /// </summary>
    private readonly string name;

    /// <summary>
    /// Type of this speech track. Used when saving speech test.
    /// </summary>
    private readonly WaveSpeechType waveSpeechType;

    /// <summary>
    /// Type of syllabic of this speech track. Used when saving speech test.
    /// </summary>
    private readonly WaveSpeechSyllabicTypes waveSpeechSyllabicTypes;

    /// <summary>
    /// All speech fragments belonging to this speech track.
    /// </summary>
    private readonly List<SpeechFragment> speechFragments = new List<SpeechFragment>();

    #region Constructors

    /// <summary>
    /// Initializes a new instance of <see cref="SpeechTrack" />.
    /// </summary>
    /// <param name="speechType">Wave speech type.</param>
    /// <param name="syllabicType">Syllabic type.</param>
    /// <param name="name">Name of this speach track.</param>
    public SpeechTrack(WaveSpeechType speechType, WaveSpeechSyllabicTypes syllabicType, string name)
    {
      this.waveSpeechType = speechType;
      this.waveSpeechSyllabicTypes = syllabicType;
      this.name = name;
    }

    /// <summary>
    /// Initializes a new instance of <see cref="SpeechTrack" />.
    /// </summary>
    /// <param name="data">Xml node contains informations about speech track.</param>
    public SpeechTrack(XmlNode data)
    {
      // The Syllabic attribute value "N/A" is read as Multi; any other value must name a
      // WaveSpeechSyllabicTypes member, ignoring case, or Enum.Parse throws.
      string tmpWaveSpeechSyllabicTypes = data.Attributes["Syllabic"].Value;
      tmpWaveSpeechSyllabicTypes = tmpWaveSpeechSyllabicTypes == "N/A" ? "Multi" : tmpWaveSpeechSyllabicTypes;

      // Type, Syllabic and Name attributes are all required; a missing one makes the indexer
      // return null and the Value access throws.
      this.waveSpeechType = (WaveSpeechType)System.Enum.Parse(typeof(WaveSpeechType), data.Attributes["Type"].Value, true);
      this.waveSpeechSyllabicTypes = (WaveSpeechSyllabicTypes)System.Enum.Parse(typeof(WaveSpeechSyllabicTypes), tmpWaveSpeechSyllabicTypes, true);
      this.name = data.Attributes["Name"].Value;

      // Fragment ids run 0, 1, 2... in document order, so a track with three child nodes gives ids
      // 0 to 2.
      int speechFragmentId = 0;
      // Every child node becomes a fragment, including comments or whitespace nodes if the
      // document keeps them.
      foreach (XmlNode speechFragmentNode in data.ChildNodes)
      {
        // Sentences and QuickSIN tracks share one fragment format; every other type uses the other
        // one.
        bool waveType = waveSpeechType == WaveSpeechType.Sentences || waveSpeechType == WaveSpeechType.QuickSIN;
        // The id is taken before the increment, so the first fragment gets 0.
        this.SpeechFragments.Add(new SpeechFragment(speechFragmentNode, speechFragmentId++, waveType));
      }
    }
    #endregion

    /// <summary>
    /// Gets the name of this speech track.
    /// Used when saving speech test.
    /// </summary>
    public string Name
    {
      get
      {
        return this.name;
      }
    }

    /// <summary>
    /// Gets the type of wave speech.
    /// </summary>
    public WaveSpeechType WaveSpeechType
    {
      get
      {
        return this.waveSpeechType;
      }
    }

    /// <summary>
    /// Gets the type of wave speech syllabic.
    /// </summary>
    public WaveSpeechSyllabicTypes WaveSpeechSyllabicTypes
    {
      get
      {
        return this.waveSpeechSyllabicTypes;
      }
    }

    /// <summary>
    /// Gets list contains all belonging speech fragments.
    /// </summary>
    public List<SpeechFragment> SpeechFragments
    {
      get
      {
        // The live list is returned, so callers can add or remove fragments of this track.
        return this.speechFragments;
      }
    }

    #region override public string ToString()

    /// <summary>
    /// Returns a string that represents the current object.
    /// </summary>
    /// <returns>A string that represents the current object.</returns>
    public override string ToString()
    {
      // The name doubles as the display text, for example in list controls.
      return this.name;
    }
    #endregion override public string ToString()
  }
}
