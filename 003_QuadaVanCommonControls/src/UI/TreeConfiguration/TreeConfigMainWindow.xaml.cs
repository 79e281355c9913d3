/*
 * SingletonInstance tracks the tree-configuration window from its construction until it closes.
 * ActivateExistingWindow uses it to restore and focus that window; with none open, that call does
 * nothing.
 */
using System.Windows;
using QuadaVan.Common.UI;
using QuadaVan.CommonControls.UI.TreeConfiguration.Classes;

namespace QuadaVan.CommonControls.UI.TreeConfiguration
{
    /// <summary>
    /// The tree-configuration window; only one is open at a time (<see cref="SingletonInstance"/>).
    /// </summary>
    public partial class TreeConfigMainWindow : Window
    {
        public static TreeConfigMainWindow SingletonInstance { get; private set; }

        public TreeConfigMainWindow(TreeWindowVM vm)
        {
            InitializeComponent();
            BindCurrentConfig(vm);
            SingletonInstance = this;
            // Cleared on close, so ActivateExistingWindow does nothing once the window has closed.
            Closed += (s, e) => SingletonInstance = null;
            RevitOwnerWindowHandler.SetOwner(this);
        }

        public void BindCurrentConfig(TreeWindowVM vm)
        {
            DataContext = vm;
        }

        public static void ActivateExistingWindow()
        {
            var window = SingletonInstance;
            if (window == null)
                return;
            // A minimized window is restored first, so activation makes it visible.
            if (window.WindowState == WindowState.Minimized)
                window.WindowState = WindowState.Normal;
            window.Activate();
        }
    }
}
