namespace AUDCommonCE.FileSystem
{
  using System.Collections.Generic;
  using System.Linq;
  using ZALNERO.Common.GeneralHardware;
  using ZALNERO.Common.GeneralHardware.Auxiliary;

  /// <summary>
  /// The file system of the instrument, reached through its file handler.
  /// </summary>
  public class RemoteFileSystem : IFileSystem
  {
    private readonly IFileHandler fileHandler;

    public RemoteFileSystem(IGeneralHardware hardware)
    {
      this.fileHandler = hardware.GetInterface<IFileHandler>();
    }

    public string RootPath
    {
      get { return this.fileHandler.GetFolderPath(DirectoryLocation.Resources); }
    }

    public IEnumerable<string> GetDirectories(string path)
    {
      return this.fileHandler.GetDirectoryNames(path);
    }

    public byte[] GetFile(string path)
    {
      return this.fileHandler.GetFile(path);
    }

    /// <summary>
    /// Returns the path when the instrument holds that file, or null.
    /// </summary>
    public string BrowseForFile(string path)
    {
      int separator = path.LastIndexOf('\\');
      string folder = separator < 0 ? string.Empty : path.Substring(0, separator);
      string name = path.Substring(separator + 1);
      return this.fileHandler.GetFileNames(folder, name).Any() ? path : null;
    }
  }
}
