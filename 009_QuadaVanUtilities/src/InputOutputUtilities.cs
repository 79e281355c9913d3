/*
 * Wraps file and folder calls so that a failing delete or folder creation is swallowed and the
 * caller carries on.
 */
using System;
using System.IO;

namespace QuadaVan.Utilities
{
    /// <summary>
    /// File and folder operations that do not throw.
    /// </summary>
    public static partial class InputOutputUtilities
    {
        public static void DeleteFile(string path)
        {
            // A missing file or a throwing delete both leave the call a silent no-op.
            try
            {
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
            }
            catch (Exception) { }
        }

        public static bool DirectoryExists(string path)
        {
            // A null or empty path counts as missing.
            return !string.IsNullOrEmpty(path) && Directory.Exists(path);
        }

        public static void CreateDirectory(string path)
        {
            try
            {
                Directory.CreateDirectory(path);
            }
            catch (Exception) { }
        }
    }
}
