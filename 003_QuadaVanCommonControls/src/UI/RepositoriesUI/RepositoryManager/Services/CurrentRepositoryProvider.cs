using QuadaVan.Repository.Configuration;
using QuadaVan.Repository.Configuration.Interfaces;
using QuadaVan.Repository.Data.Factory.Interfaces;
using QuadaVan.Repository.Repositories.Interfaces;
using QuadaVan.Utilities;
using System;
using System.IO;

namespace QuadaVan.CommonControls.UI.RepositoriesUI.RepositoryManager.Services
{
    /// <summary>
    /// Records which configuration is current by keeping its name and GUID in a separate XML file
    /// inside the directory repository.
    /// </summary>
    public class CurrentRepositoryProvider<T> where T : IConfiguration
    {
        private readonly IDirectoryRepository<T> _directoryRep;

        private readonly IRepository<CurrentRepository> _currentRep;

        /// <summary>
        /// The file name is not important - this is just a dummy name.
        /// Since the Name and Guid are read from the content of the file (NOT the file name)
        /// </summary>
        public static string FileName { get; set; } = "_Default_Configuration";

        public CurrentRepositoryProvider(IDirectoryRepository<T> directoryRep,
            IFactory<IRepository<CurrentRepository>, string> currentRepFactory)
        {
            if (directoryRep == null || currentRepFactory == null)
            {
                throw new ArgumentNullException();
            }

            _directoryRep = directoryRep;

            // The path is fixed here, so changing FileName later only affects instances created
            // afterwards. Example: RepositoryFullPath plus "_Default_Configuration.xml".
            _currentRep = currentRepFactory.Construct(Path.Combine(_directoryRep.RepositoryFullPath, FileName + ".xml"));
        }

        /// <summary>
        /// Take the repository from cache or from a new CurrentRepository object
        /// based on the default name defined in the FileName property
        /// </summary>
        public T GetCurrentRepository(IFactory<T> defaultValuesProvider = null)
        {
            //Look at the saved object containing the name of the current repository
            T currentRepository = default(T);
            CurrentRepository currentRepConfig = _currentRep.Load();

            if (currentRepConfig != null)
            {
                //Get the confuguration from its filename
                currentRepository = _directoryRep.Load(currentRepConfig.ConfigurationName);

                //The file does not exist anymore
                if (currentRepository == null)
                {
                    // If the file was renamed, the same configuration can still be found by its
                    // GUID among all the loaded ones.
                    var allConfigs = _directoryRep.GetAll();

                    if (!CollectionUtils.IsNullOrEmptyIList(allConfigs))
                    {
                        //Get the configuration based on the GUID saved in the repository
                        currentRepository =
                            allConfigs.Find(x => x.GUID == currentRepConfig.GUID);
                    }
                }
            }

            //The file does not exist ot th current configuration file does not exist
            if (currentRepository == null && defaultValuesProvider != null)
            {
                currentRepository = defaultValuesProvider.Construct();
            }

            return currentRepository;
        }

        /// <summary>
        /// Save the current repository to its current location. Create one if it doesn't exist.
        /// </summary>
        public void Set(string guid, string name)
        {
            // Overwrites the stored choice without checking that a configuration with this name or
            // GUID exists.
            var currentRep = new CurrentRepository
            {
                ConfigurationName = name,
                GUID = guid
            };

            _currentRep.Save(currentRep);
        }
    }
}
