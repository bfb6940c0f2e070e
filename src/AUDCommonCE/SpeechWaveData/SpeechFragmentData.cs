namespace AUDCommonCE.SpeechWaveData
{
  using System.Xml;

  /// <summary>
  /// One fragment (word or sentence) of a speech track, read from its xml node.
  /// </summary>
  public class SpeechFragment
  {
    /// <summary>
    /// Initializes a new instance of <see cref="SpeechFragment" />.
    /// </summary>
    /// <param name="data">Xml node of the fragment.</param>
    /// <param name="id">Position of the fragment in its track.</param>
    /// <param name="waveType">True for the sentence format (Sentences and QuickSIN tracks).</param>
    public SpeechFragment(XmlNode data, int id, bool waveType)
    {
      this.Data = data;
      this.Id = id;
      this.WaveType = waveType;
    }

    /// <summary>
    /// Gets the xml node of the fragment.
    /// </summary>
    public XmlNode Data { get; private set; }

    /// <summary>
    /// Gets the position of the fragment in its track.
    /// </summary>
    public int Id { get; private set; }

    /// <summary>
    /// Gets a value indicating whether the fragment uses the sentence format.
    /// </summary>
    public bool WaveType { get; private set; }
  }
}
