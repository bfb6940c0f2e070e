/*
 * Represents one stored session file and derives its creation time and module from the file name.
 * The name without extension is split on dots. A single part is a numeric file time for a Spiro
 * session, and a second part names the ModuleId. Session contents are read from the file handler
 * on each access to Data, and several descriptive members are not implemented.
 */
using System;
using System.IO;
using ZALNERO.Common.GeneralHardware.Auxiliary;
using ZALNERO.Common.GeneralHardware.DeviceSync;

namespace ZALNERO.Spirit.SpiritHardware.DeviceSync
{
    class XmlSession : IXmlSession
    {
        private readonly string filename;
        private readonly IFileHandler fileHandler;
        private readonly ModuleId moduleId;

        public XmlSession(string filename, IFileHandler fileHandler)
        {
            this.filename = filename;
            this.fileHandler = fileHandler;
            var file = Path.GetFileNameWithoutExtension(filename);
            // Example: "130000000000000000.xml" gives one part and is read as a Spiro session.
            // With three or more parts, CreateDate and moduleId keep their defaults.
            var split = file.Split('.');
            if (split.Length == 1)
            {
                // The part is read as a Windows file time (100-nanosecond ticks since 1601 UTC)
                // and shifted back eight hours. Convert.ToInt64 throws for non-numeric text, so
                // Patient skips such files.
                CreateDate = DateTime.FromFileTimeUtc(Convert.ToInt64(split[0])).AddHours(-8);
                moduleId = ModuleId.Spiro;
            }
            else if (split.Length == 2)
            {
                CreateDate = DateTime.FromFileTimeUtc(Convert.ToInt64(split[0])).AddHours(-8);
                // Enum.Parse is case-sensitive here and throws ArgumentException for an unknown
                // name, which also makes Patient skip the file.
                moduleId = (ModuleId) Enum.Parse(typeof (ModuleId), split[1]);
            }
        }

        public ModuleId ModuleId
        {
            get
            {
                return moduleId;
            }
        }

        public string ProtocolName { get; set; }
        public DateTime CreateDate { get; private set; }
        public Side Side { get { throw new NotImplementedException(); } }
        public string Result { get { return ""; } }
        public string[] TestNames { get { throw new NotImplementedException(); } }
        public string[] TestData { get { throw new NotImplementedException(); } }

        public void ClearCache()
        {
        }

        /// <summary>
        /// Fetches the file through the handler and copies it into a fresh array on every access.
        /// Nothing is cached.
        /// </summary>
        public byte[] Data
        {
            get
            {
                Stream stream = new MemoryStream(fileHandler.GetFile(filename));
                var bytes = new byte[(int) stream.Length];
                stream.Read(bytes, 0, (int) stream.Length);
                return bytes;
            }
        }
    }
}
