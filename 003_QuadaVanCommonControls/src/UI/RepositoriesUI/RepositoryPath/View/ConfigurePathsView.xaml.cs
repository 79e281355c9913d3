/*
 * Code-behind of the storage-location dialog: it binds the view model, fills the window's texts,
 * registers help and an owner window, and forwards Browse and OK to the view model.
 */
using System.Windows;
using QuadaVan.Common.UI;
using QuadaVan.CommonControls.UI.RepositoriesUI.RepositoryPath.ModelView;

namespace QuadaVan.CommonControls.UI.RepositoriesUI.RepositoryPath.View
{
    /// <summary>
    /// Dialog choosing where the configurations are stored.
    /// </summary>
    public partial class ConfigurePathsView : Window
    {
        private readonly ConfigurePathsViewModel _viewModel;

        public ConfigurePathsView(ConfigurePathsViewModel viewModel, string helpUrl)
        {
            // InitializeComponent must run first, since it creates captionText, the radio buttons
            // and the buttons filled below.
            InitializeComponent();
            _viewModel = viewModel;
            DataContext = viewModel;
            Title = Ac.Mui.Localization.GetString("globalCaptionSelectWhereToStoreConfigurationFiles", "Select where to store configuration files.");
            // The caption repeats the window title.
            captionText.Text = Title;
            personalRadio.Content = Ac.Mui.Localization.GetString("labelPersonalConfigurations", "Personal Configurations");
            sharedRadio.Content = Ac.Mui.Localization.GetString("labelSharedCompanyConfigurations", "Shared Company Configurations");
            browseButton.Content = Ac.Mui.Localization.GetString("buttonBrowse", "Browse...");
            okButton.Content = Ac.Mui.Localization.GetString("buttonOK", "Ok");
            cancelButton.Content = Ac.Mui.Localization.GetString("buttonCancel", "Cancel");
            WindowHelpCommand.SetWindowHelpCommand(this, helpUrl);
            RevitOwnerWindowHandler.SetOwner(this);
        }

        private void BrowseClick(object sender, RoutedEventArgs e)
        {
            _viewModel.Browse();
        }

        private void OkClick(object sender, RoutedEventArgs e)
        {
            // Saving comes before DialogResult is set, because setting it closes a dialog shown
            // with ShowDialog; this way the settings are written before the caller resumes.
            _viewModel.Save();
            DialogResult = true;
        }
    }
}
