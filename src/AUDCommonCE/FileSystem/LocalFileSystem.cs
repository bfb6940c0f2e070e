namespace AUDCommonCE.FileSystem
{
  using System;
  using System.Collections.Generic;
  using System.IO;

  /// <summary>
  /// The file system of this computer; relative paths are taken from RootPath.
  /// </summary>
  public class LocalFileSystem : IFileSystem
  {
    public string RootPath
    {
      get { return AppDomain.CurrentDomain.BaseDirectory; }
    }

    public IEnumerable<string> GetDirectories(string path)
    {
      return Directory.GetDirectories(Path.Combine(this.RootPath, path));
    }

    public byte[] GetFile(string path)
    {
      return File.ReadAllBytes(Path.Combine(this.RootPath, path));
    }

    /// <summary>
    /// Returns the full path of the file, or null when there is no such file.
    /// </summary>
    public string BrowseForFile(string path)
    {
      string fullPath = Path.Combine(this.RootPath, path);
      return File.Exists(fullPath) ? fullPath : null;
    }
  }
}
