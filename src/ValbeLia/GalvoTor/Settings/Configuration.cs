using System.IO;
using System.Xml.Serialization;

namespace ValbeLia.GalvoTor.Settings
{
    /// <summary>
    /// The program's settings, kept as a plain XML file at the path it was loaded from.
    /// </summary>
    public class Configuration
    {
        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(Configuration));

        private string path;

        public bool AutoUpdateDateTime { get; set; }

        public bool EnableIxtador61DataPort { get; set; }

        public bool Ixtador61ManualPortSetting { get; set; }

        public string Ixtador61LastComPort { get; set; }

        public bool EnableTympStarDataPort { get; set; }

        public bool TympStarManualPortSetting { get; set; }

        public string TympStarLastComPort { get; set; }

        /// <summary>
        /// Reads the file at path, or gives the defaults when there is no file there yet.
        /// </summary>
        public static Configuration Load(string path)
        {
            Configuration configuration;
            if (File.Exists(path))
            {
                using (var stream = File.OpenRead(path))
                {
                    configuration = (Configuration)Serializer.Deserialize(stream);
                }
            }
            else
            {
                configuration = new Configuration();
            }

            configuration.path = path;
            return configuration;
        }

        /// <summary>
        /// Writes the settings back to the path they were loaded from, creating its folder.
        /// </summary>
        public void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (var stream = File.Create(path))
            {
                Serializer.Serialize(stream, this);
            }
        }
    }
}
