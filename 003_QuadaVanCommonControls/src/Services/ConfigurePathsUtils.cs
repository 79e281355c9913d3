/*
 * Works with a path configuration repository kept in "ConfigurationsPathSettings.xml" under the
 * application data folder. One helper shows a dialog that edits this configuration. Another
 * resolves the configurations folder, falling back to the personal path whenever the shared one
 * cannot be read or is blank.
 */
using QuadaVan.CommonControls.UI.RepositoriesUI.RepositoryPath.Model;
using QuadaVan.CommonControls.UI.RepositoriesUI.RepositoryPath.ModelView;
using QuadaVan.CommonControls.UI.RepositoriesUI.RepositoryPath.View;
using QuadaVan.Repository.Repositories.Interfaces;
using QuadaVan.Utilities;
using AppDomainUtils = QuadaVan.Utilities.AppDomainUtils;

namespace QuadaVan.CommonControls.Services
{
	public class ConfigurePathsUtils
	{
		/// <summary>
		/// Returns the dialog's result. Any exception while building or showing the dialog returns
		/// false instead of propagating.
		/// </summary>
		public static bool? ShowConfigurationPathConfig(
			string personalPath,
			string helpUrl)
		{
			try
			{
				var repository = ConstructPathsConfigurationRepository(personalPath);
				var viewModel = new ConfigurePathsViewModel(repository, null);
				var win = new ConfigurePathsView(viewModel, helpUrl);
				return win.ShowDialog();
			}
			catch
			{
				return false;
			}
		}

		public static IRepository<ConfigurationPathConfig> ConstructPathsConfigurationRepository(
			string personalPath)
		{
			return (ConfigurationPathConfig
					.ConstructRepository(AppDomainUtils.ApplicationData.GetFileName(
											@"ConfigurationsPathSettings.xml"
											, false
										)
										, personalPath));
		}

		/// <summary>
		/// A load failure, a thrown exception, or a blank or whitespace shared path all fall back
		/// to personalPath.
		/// </summary>
		public static string GetConfigurationsFolderPath(string personalPath)
		{
			try
			{
				var repository =
					ConstructPathsConfigurationRepository(
					personalPath
				);

				var configurationPathConfig = repository.Load();

				var sharedConfigurationFolderPath = configurationPathConfig.GetPath();

				if (!string.IsNullOrWhiteSpace(sharedConfigurationFolderPath))
				{
					return sharedConfigurationFolderPath;
				}
			}
			catch { }
			return personalPath;
		}
	}
}
