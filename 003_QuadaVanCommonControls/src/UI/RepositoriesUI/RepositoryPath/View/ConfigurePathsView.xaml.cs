using System.Windows;
using Ac.Mui;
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
            InitializeComponent();
            _viewModel = viewModel;
            DataContext = viewModel;
            Title = Localization.GetString("globalCaptionSelectWhereToStoreConfigurationFiles", "Select where to store configuration files.");
            captionText.Text = Title;
            personalRadio.Content = Localization.GetString("labelPersonalConfigurations", "Personal Configurations");
            sharedRadio.Content = Localization.GetString("labelSharedCompanyConfigurations", "Shared Company Configurations");
            browseButton.Content = Localization.GetString("buttonBrowse", "Browse...");
            okButton.Content = Localization.GetString("buttonOK", "Ok");
            cancelButton.Content = Localization.GetString("buttonCancel", "Cancel");
            WindowHelpCommand.SetWindowHelpCommand(this, helpUrl);
            RevitOwnerWindowHandler.SetOwner(this);
        }

        private void BrowseClick(object sender, RoutedEventArgs e)
        {
            _viewModel.Browse();
        }

        private void OkClick(object sender, RoutedEventArgs e)
        {
            _viewModel.Save();
            DialogResult = true;
        }
    }
}
