namespace ValbeLia.IxtadorCore.Framework
{
    /// <summary>
    /// The version stamp that serialized objects carry, so a reader can convert older data and
    /// reject newer data.
    /// </summary>
    public static class SerializableUtil
    {
        /// <summary>
        /// Format for the error on data of an unknown, newer version; {0} is the moniker.
        /// </summary>
        public const string NewerDataPhrase = "The data of '{0}' was written by a newer version and cannot be read.";

        private const string VersionName = "Version";
        private const string FirstVersion = "1.0";

        public static void WriteVersion(this ISerializer serializer, string version)
        {
            serializer.Write(VersionName, version);
        }

        /// <summary>
        /// Data written before versions were stamped has none, and is version "1.0".
        /// </summary>
        public static string ReadVersion(this IObjectSource objectSource)
        {
            string version;
            objectSource.Choose(VersionName, out version);
            return version ?? FirstVersion;
        }
    }
}
