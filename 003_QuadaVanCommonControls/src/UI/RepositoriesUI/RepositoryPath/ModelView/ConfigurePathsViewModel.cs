/*
 * Backs the path dialog. The config is loaded once in the constructor and then edited in place by
 * the bound properties and by Browse. Nothing reaches storage until Save writes that same object
 * back.
 */
using QuadaVan.CommonControls.UI.RepositoriesUI.RepositoryPath.Model;
using QuadaVan.Repository.Repositories.Interfaces;
using QuadaVan.Revit.WPFStyles.Base;

namespace QuadaVan.CommonControls.UI.RepositoriesUI.RepositoryPath.ModelView
{
    /// <summary>
    /// View model of the dialog choosing where the configurations are stored.
    /// </summary>
    public class ConfigurePathsViewModel : BindableBase
    {
        private readonly IRepository<ConfigurationPathConfig> _repository;
        private readonly IBrowseForItem _browser;
        private readonly ConfigurationPathConfig _config;

        public ConfigurePathsViewModel(IRepository<ConfigurationPathConfig> repository, IBrowseForItem browser)
        {
            _repository = repository;
            _browser = browser;
            // Falls back to an empty config when the repository yields null, so the properties
            // below never dereference null.
            _config = repository.Load() ?? new ConfigurationPathConfig();
        }

        /// <summary>
        /// Read-only and never announced; only SharedPath and UseSharedPath change here.
        /// </summary>
        public string PersonalPath => _config.PersonalPath;

        public string SharedPath
        {
            get => _config.SharedPath;
            set
            {
                // These setters raise PropertyChanged on every assignment, even when the value is
                // the same, unlike SetProperty.
                _config.SharedPath = value;
                OnPropertyChanged(nameof(SharedPath));
            }
        }

        public bool UseSharedPath
        {
            get => _config.UseSharedPath;
            set
            {
                _config.UseSharedPath = value;
                OnPropertyChanged(nameof(UseSharedPath));
            }
        }

        /// <summary>
        /// Lets the user pick the shared folder.
        /// </summary>
        public void Browse()
        {
            string path;
            // An injected browser takes precedence; otherwise a WinForms folder dialog opens at
            // the current shared folder.
            if (_browser != null)
            {
                path = _browser.Browse(SharedPath);
            }
            else
            {
                using (var dialog = new System.Windows.Forms.FolderBrowserDialog { SelectedPath = SharedPath ?? string.Empty })
                {
                    // Cancelling the dialog gives null.
                    path = dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK ? dialog.SelectedPath : null;
                }
            }

            // A blank or cancelled choice changes nothing; a chosen folder also switches
            // UseSharedPath on.
            if (!string.IsNullOrWhiteSpace(path))
            {
                SharedPath = path;
                UseSharedPath = true;
            }
        }

        public void Save()
        {
            _repository.Save(_config);
        }
    }
}
