/*
 * Wraps the tree configuration window so that only one copy is open at a time. The constructor
 * either creates a TreeConfigMainWindow bound to a new TreeWindowVM and hooks its OK button, or,
 * if a singleton window already exists, activates that window, sets WasAlreadyOpened and leaves
 * Form unset. ConfigManager is assigned by the caller and is read only when OK is clicked.
 */
using System.Windows;
using QuadaVan.CommonControls.UI.TreeConfiguration.Classes;
using QuadaVan.Repository.Configuration;

namespace QuadaVan.CommonControls.UI.TreeConfiguration
{
    public class TMainWindow2Shower<T> where T : TreeWindowVM
    {
        private TreeConfigMainWindow form;
        private IConfigManagerVM<T> _configManager;
        public bool WasAlreadyOpened = false;
        public IConfigManagerVM<T> ConfigManager { get => _configManager; set => _configManager = value; }
        public TreeConfigMainWindow Form { get => form; set => form = value; }
        private bool _saveConfigOnOkClick = true;

        public TMainWindow2Shower()
        {
            var vm = new TreeWindowVM();
            if (TreeConfigMainWindow.SingletonInstance == null)
            {
                Form = new TreeConfigMainWindow(vm);
                Form.buttonOk.Click += buttonOK_Click;
            }
            else
            {
                // Form is not assigned on this path, so HideTreeView and HideConfigurationControls
                // would dereference null unless a caller sets Form.
                WasAlreadyOpened = true;
                TreeConfigMainWindow.ActivateExistingWindow();
            }
        }

        /// <summary>
        /// this() runs first and creates or activates the window, and the flag is set afterward;
        /// this order is harmless because the flag is only read inside the OK click handler.
        /// </summary>
        public TMainWindow2Shower(bool saveConfigOnOkClick) : this()
        {
            this._saveConfigOnOkClick = saveConfigOnOkClick;
        }

        /// <summary>
        /// The config is saved before it is rebound, so the window binds the saved state, and Close
        /// runs last in every case.
        /// </summary>
        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            if (ConfigManager != null && this._saveConfigOnOkClick)
            {
                ConfigManager.SaveAndSetDefaultConfig();
            }

            if (!Form.Topmost)
            {
                Form.DialogResult = true;
            }
            if (ConfigManager != null)
            {
                // The cast throws InvalidCastException if the manager's current VM is not a
                // TreeWindowVM.
                Form.BindCurrentConfig((TreeWindowVM)ConfigManager.GetCurentConfigVM());
            }
            Form.Close();
        }

        public void HideTreeView()
        {
            // The tree column is collapsed to zero width, and disabling the splitter stops the
            // user from dragging it open again.
            Form.grid.ColumnDefinitions[0].Width = new GridLength(0);
            Form.GridSplitter.IsEnabled = false;
        }

        public void HideConfigurationControls()
        {
            Form.assViewConfigBorder.Visibility = Visibility.Collapsed;
        }
    }
}
