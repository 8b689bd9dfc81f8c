/*
 * Shortens dotted version strings to a leading number of parts, so versions reported with
 * different precision (for example a file version and a product version) can be compared on the
 * parts that matter.
 */
using System;

namespace Common
{
    public static class VersionHelper
    {
        /// <summary>
        /// Returns the first <paramref name="parts"/> dot-separated parts of the version, e.g. 3 and
        /// "6.0.2900.2180" give "6.0.2900". A version with fewer parts is returned whole.
        /// </summary>
        public static string GetVersion(int parts, string version)
        {
            if (version == null)
            {
                return string.Empty;
            }
            string[] items = version.Split('.');
            if (parts >= items.Length)
            {
                return version;
            }
            if (parts <= 0)
            {
                return string.Empty;
            }
            return string.Join(".", items, 0, parts);
        }
    }
}
