/*
 * Settings that choose between a personal and a shared configuration folder, kept as XML.
 * ConstructRepository reads and writes the same settings file. When that file is missing, it falls
 * back to a config that holds only the personal folder, so UseSharedPath starts false.
 */
using QuadaVan.Repository.Data.Factory.Interfaces;
using QuadaVan.Repository.Data.Xml.Implemantations;
using QuadaVan.Repository.Repositories.Implementations;
using QuadaVan.Repository.Repositories.Interfaces;

namespace QuadaVan.CommonControls.UI.RepositoriesUI.RepositoryPath.Model
{
    /// <summary>
    /// Says which folder holds the configurations: the personal folder, or a shared company folder.
    /// </summary>
    public class ConfigurationPathConfig
    {
        public string PersonalPath { get; set; }

        public string SharedPath { get; set; }

        public bool UseSharedPath { get; set; }

        /// <summary>
        /// The shared folder when it is chosen, else empty (the personal folder is used).
        /// </summary>
        public string GetPath()
        {
            // Both the flag and a non-blank SharedPath are required: UseSharedPath true with
            // SharedPath "  " still gives empty.
            return UseSharedPath && !string.IsNullOrWhiteSpace(SharedPath) ? SharedPath : string.Empty;
        }

        public static IRepository<ConfigurationPathConfig> ConstructRepository(string settingsFilePath, string personalPath)
        {
            return new XmlFileRepository<ConfigurationPathConfig>(settingsFilePath,
                new XmlFullReader<ConfigurationPathConfig>(settingsFilePath),
                new DefaultConfigurationPathConfigFactory(personalPath));
        }

        private class DefaultConfigurationPathConfigFactory : IFactory<ConfigurationPathConfig>
        {
            private readonly string _personalPath;

            public DefaultConfigurationPathConfigFactory(string personalPath)
            {
                _personalPath = personalPath;
            }

            public ConfigurationPathConfig Construct()
            {
                // Only PersonalPath is set here; SharedPath stays null and UseSharedPath stays
                // false.
                return new ConfigurationPathConfig { PersonalPath = _personalPath };
            }
        }
    }
}
