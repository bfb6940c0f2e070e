using System;

namespace ZALNERO.Common.CommonTools.AssemblyTools
{
    /// <summary>
    /// Provides utility functions when Version class is used.
    /// </summary>
    public static class VersionHelper
    {
        /// <summary>
        /// Converts the version number into a date and time.
        /// </summary>
        /// <param name="version">Version that shall be converted.</param>
        /// <returns>Converted date what represents that version</returns>
        public static DateTime GetDatetimeFromVersion(Version version)
        {
            // Build counts days from 2000-01-01 and Revision counts two-second steps from
            // midnight, e.g. build 100 and revision 1800 give 2000-04-10 01:00:00. An unset part
            // reads as -1, which moves the result back one day or two seconds.
            var basedate = new DateTime(2000, 1, 1);
            var datePart = version.Build;
            var secondPart = version.Revision * 2;

            basedate = basedate.AddDays(datePart);
            basedate = basedate.AddSeconds(secondPart);
            return basedate;
        }

        /// <summary>
        /// Formats the version using the specified format.  Use {0}, {1}, {2} and {3} to include the major, minor, build and revision parts
        /// of the version.
        /// </summary>
        /// <param name="version">Version that shall be formatted.</param>
        /// <param name="formatString">String that specifies format.</param>
        /// <returns>string representing the version.</returns>
        public static string FormatVersion(Version version, string formatString)
        {
            // Placeholders above {3} throw FormatException, and a null version throws before
            // formatting.
            return string.Format(formatString, version.Major, version.Minor, version.Build, version.Revision);
        }
    }
}
