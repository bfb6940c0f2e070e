/*
 * Abstract file access: root path, directory listing, file bytes and browsing.
 */
namespace AUDCommonCE.FileSystem
{
  using System.Collections.Generic;

  public interface IFileSystem
  {
    string RootPath { get; }

    IEnumerable<string> GetDirectories(string path);

    byte[] GetFile(string path);

    string BrowseForFile(string path);
  }
}
