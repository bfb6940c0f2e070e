// Stand-in for the file system of a simulated AudioStar: the files its caller puts there, held in
// memory under the instrument's backslash paths.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using ZALNERO.Common.GeneralHardware.Auxiliary;

namespace Stubs.Instrument
{
    public class SimulatedAudiometerFiles : IFileHandler
    {
        private readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);

        public string GetFolderPath(DirectoryLocation location)
        {
            return @"\Storage Card\" + location;
        }

        public byte[] GetFile(string filename)
        {
            lock (files)
            {
                byte[] data;
                if (!files.TryGetValue(filename, out data))
                {
                    throw new FileNotFoundException("No such file on the instrument.", filename);
                }

                return data;
            }
        }

        public void SetFile(string filename, byte[] data)
        {
            lock (files)
            {
                files[filename] = data;
            }
        }

        public string[] GetFileNames(string path)
        {
            return GetFileNames(path, "*");
        }

        /// <summary>
        /// The names of the files directly in the folder that match the pattern (* and ?).
        /// </summary>
        public string[] GetFileNames(string path, string searchPattern)
        {
            var pattern = new Regex("^" + Regex.Escape(searchPattern).Replace(@"\*", ".*").Replace(@"\?", ".") + "$", RegexOptions.IgnoreCase);
            lock (files)
            {
                return files.Keys.Where(name => string.Equals(Folder(name), path.TrimEnd('\\'), StringComparison.OrdinalIgnoreCase))
                    .Select(name => name.Substring(name.LastIndexOf('\\') + 1))
                    .Where(name => pattern.IsMatch(name))
                    .ToArray();
            }
        }

        public IEnumerable<string> GetDirectoryNames(string path)
        {
            string prefix = path.TrimEnd('\\') + @"\";
            lock (files)
            {
                return files.Keys.Where(name => name.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) && name.IndexOf('\\', prefix.Length) > 0)
                    .Select(name => name.Substring(prefix.Length, name.IndexOf('\\', prefix.Length) - prefix.Length))
                    .Distinct(StringComparer.OrdinalIgnoreCase)
                    .ToList();
            }
        }

        public void CreateDirectory(string path)
        {
        }

        public void DeleteDirectory(string path)
        {
            string prefix = path.TrimEnd('\\') + @"\";
            lock (files)
            {
                foreach (var name in files.Keys.Where(name => name.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)).ToList())
                {
                    files.Remove(name);
                }
            }
        }

        private static string Folder(string name)
        {
            int separator = name.LastIndexOf('\\');
            return separator < 0 ? string.Empty : name.Substring(0, separator);
        }
    }
}
