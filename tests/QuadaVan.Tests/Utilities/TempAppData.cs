/*
 * Redirects the per-user config and data folders into a unique temp folder for as long as the
 * "Utilities" collection runs, and deletes that folder afterwards.
 */
using System;
using System.IO;
using Xunit;

namespace QuadaVan.Tests.Utilities
{
    /// <summary>
    /// Points the user's application data folder (on Mono $XDG_CONFIG_HOME) into a fresh temp folder.
    /// </summary>
    public class TempAppData : IDisposable
    {
        public TempAppData()
        {
            // The "N" format gives 32 hex digits without dashes, so each run gets its own folder.
            Root = Path.Combine(Path.GetTempPath(), "QuadaVan.Tests." + Guid.NewGuid().ToString("N"));
            Config = Path.Combine(Root, "config");
            Directory.CreateDirectory(Config);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Config);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Root, "data"));
        }

        public string Root { get; }

        public string Config { get; }

        /// <summary>
        /// The recursive delete removes everything the tests wrote under Root.
        /// </summary>
        public void Dispose() => Directory.Delete(Root, true);
    }

    [CollectionDefinition("Utilities")]
    public class UtilitiesCollection : ICollectionFixture<TempAppData>
    {
    }
}
