/*
 * Declares file access on the instrument: folder lookup, reads and writes of whole files as byte
 * arrays, listing of files and directories, and creating and deleting directories.
 */
using System.Collections.Generic;

namespace ZALNERO.Common.GeneralHardware.Auxiliary
{
    /// <summary>
    /// The instrument's file system.
    /// </summary>
    public interface IFileHandler
    {
        string GetFolderPath(DirectoryLocation location);

        byte[] GetFile(string filename);

        void SetFile(string filename, byte[] data);

        string[] GetFileNames(string path);

        /// <summary>
        /// This overload filters the listed names by searchPattern. The other overload lists every
        /// file name.
        /// </summary>
        string[] GetFileNames(string path, string searchPattern);

        IEnumerable<string> GetDirectoryNames(string path);

        void CreateDirectory(string path);

        void DeleteDirectory(string path);
    }
}
