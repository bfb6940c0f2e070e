namespace AUDCommonCE.SpeechWaveData
{
  using AUDCommonCE.FileSystem;

  /// <summary>
  /// Gives the speech tests their speech material from a file system.
  /// </summary>
  public class SpeechDataManager
  {
    /// <summary>
    /// Initializes a new instance of <see cref="SpeechDataManager" />.
    /// </summary>
    /// <param name="fileSystem">The file system that holds the speech material.</param>
    public SpeechDataManager(IFileSystem fileSystem)
    {
      this.FileSystem = fileSystem;
    }

    /// <summary>
    /// Gets the file system that holds the speech material.
    /// </summary>
    public IFileSystem FileSystem { get; private set; }
  }
}
