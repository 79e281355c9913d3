/*
 * Covers three pieces of configuration handling. The first is enum captions read from a Localized
 * attribute. The second is a provider that stores which configuration of a directory repository is
 * current in an XML file and finds it again by name, then by GUID. The third is the choice between
 * a personal and a shared configurations folder, kept in a settings file under the application
 * data folder. Each test instance creates its own temporary folder in the constructor and deletes
 * it, with its contents, in Dispose. The xUnit collection runs these tests one after another with
 * the Utilities tests that use the same application data folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using QuadaVan.CommonControls.HelperClasses;
using QuadaVan.CommonControls.Services;
using QuadaVan.CommonControls.UI.DialogService;
using QuadaVan.CommonControls.UI.RepositoriesUI.RepositoryManager.Services;
using QuadaVan.CommonControls.UI.RepositoriesUI.RepositoryPath.Model;
using QuadaVan.Repository.Configuration;
using QuadaVan.Repository.Configuration.Interfaces;
using QuadaVan.Repository.Data.Factory.Interfaces;
using QuadaVan.Repository.Data.Xml.Implemantations;
using QuadaVan.Repository.Repositories.Implementations;
using QuadaVan.Repository.Repositories.Interfaces;
using QuadaVan.Utilities.AppDomainUtils;
using Xunit;

namespace QuadaVan.Tests.CommonControls
{
    // The application data folder is the temporary one of the Utilities tests (TempAppData).
    [Collection("Utilities")]
    public class ConfigurationTests : IDisposable
    {
        /// <summary>
        /// A new GUID for each instance keeps repeated runs from finding files left by another
        /// test.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "QuadaVanTests-" + Guid.NewGuid());

        public ConfigurationTests() => Directory.CreateDirectory(_folder);

        public void Dispose() => Directory.Delete(_folder, true);

        private enum Shape
        {
            [Localized("testCaptionShapeRound", "Round")]
            Round,
            Square,
        }

        [Fact]
        public void M3_EnumCaptionsComeFromTheLocalizedAttribute()
        {
            Assert.Equal("Round", Shape.Round.GetDescription());
            // Square has no Localized attribute, so GetDescription gives null rather than the
            // member name.
            Assert.Null(Shape.Square.GetDescription());
            // The same helper also reads the caption of MessageDialogResult, an enum that is not
            // defined in the tests.
            Assert.Equal("Cancel", MessageDialogResult.Cancel.GetDescription());
        }

        private class Config : IConfiguration
        {
            public string GUID { get; set; }
            public string Name { get; set; }
        }

        private class Folder : IDirectoryRepository<Config>
        {
            /// <summary>
            /// GetAll hands out this same list, so after the provider is built the test can rename
            /// or remove items and the provider sees the change. Load gives the first item with the
            /// name, or null.
            /// </summary>
            public List<Config> Items = new List<Config>();
            public string RepositoryFullPath { get; set; }
            public Config Load(string configurationName) => Items.Find(c => c.Name == configurationName);
            public List<Config> GetAll() => Items;
        }

        private class CurrentRepositoryFactory : IFactory<IRepository<CurrentRepository>, string>
        {
            /// <summary>
            /// Builds an XML file repository for whatever path the provider passes in, so a second
            /// provider instance reads back what the first one wrote.
            /// </summary>
            public IRepository<CurrentRepository> Construct(string path) =>
                new XmlFileRepository<CurrentRepository>(path, new XmlFullReader<CurrentRepository>(path));
        }

        private class Defaults : IFactory<Config>
        {
            /// <summary>
            /// The GUID default marks the object the provider falls back to when no stored
            /// configuration matches.
            /// </summary>
            public Config Construct() => new Config { GUID = "default" };
        }

        [Fact]
        public void M4_TheCurrentConfigurationIsRememberedByNameThenByGuid()
        {
            var folder = new Folder { RepositoryFullPath = _folder };
            folder.Items.Add(new Config { GUID = "g1", Name = "First" });
            folder.Items.Add(new Config { GUID = "g2", Name = "Second" });
            // Nothing has been stored yet, so the factory's default object comes back.
            Assert.Equal("default", new CurrentRepositoryProvider<Config>(folder, new CurrentRepositoryFactory()).GetCurrentRepository(new Defaults()).GUID);

            // Set is called on a throwaway instance, so the next provider only knows the choice
            // from what was written to the file.
            new CurrentRepositoryProvider<Config>(folder, new CurrentRepositoryFactory()).Set("g2", "Second");
            var provider = new CurrentRepositoryProvider<Config>(folder, new CurrentRepositoryFactory());
            Assert.Same(folder.Items[1], provider.GetCurrentRepository(new Defaults()));
            // After the rename the stored name no longer matches, yet the same object comes back,
            // found by its GUID g2.
            folder.Items[1].Name = "Renamed";
            Assert.Same(folder.Items[1], provider.GetCurrentRepository(new Defaults()));
            folder.Items.RemoveAt(1);
            // Once the item is removed, neither name nor GUID matches. The default comes back when
            // a factory is given, and null comes back without one.
            Assert.Equal("default", provider.GetCurrentRepository(new Defaults()).GUID);
            Assert.Null(provider.GetCurrentRepository());
        }

        [Fact]
        public void M4_TheConfigurationFolderIsTheSharedOneOnceChosen()
        {
            var personal = Path.Combine(_folder, "personal");
            var repository = ConfigurePathsUtils.ConstructPathsConfigurationRepository(personal);
            // The settings file lies in the application data folder, not in _folder, so it is
            // deleted before the test and in finally to keep other tests from reading it.
            var settingsFile = ApplicationData.GetFileName("ConfigurationsPathSettings.xml", false);
            File.Delete(settingsFile);
            try
            {
                // With no settings file the personal path passed in is the result, and Load gives
                // a configuration whose PersonalPath is that path.
                Assert.Equal(personal, ConfigurePathsUtils.GetConfigurationsFolderPath(personal));
                var config = repository.Load();
                Assert.Equal(personal, config.PersonalPath);
                config.SharedPath = Path.Combine(_folder, "shared");
                config.UseSharedPath = true;
                repository.Save(config);
                // Once UseSharedPath is saved as true, the shared path is returned even though the
                // personal one is still passed in.
                Assert.Equal(config.SharedPath, ConfigurePathsUtils.GetConfigurationsFolderPath(personal));
            }
            finally
            {
                File.Delete(settingsFile);
            }
        }
    }
}
