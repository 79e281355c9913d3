using System.IO;
using System.Linq;

namespace QuadaVan.Utilities
{
    public static partial class StringUtils
    {
        /// <summary>
        /// Replaces the characters that are invalid in a file name by '_'; folder separators stay.
        /// </summary>
        public static string PrepareFileName(string fileName)
        {
            char[] invalid = Path.GetInvalidFileNameChars().Where(c => c != '\\' && c != '/').ToArray();
            return new string(fileName.Select(c => invalid.Contains(c) ? '_' : c).ToArray());
        }
    }
}
