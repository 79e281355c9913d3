using System.Collections.ObjectModel;
using QuadaVan.CommonControls.UI.TreeConfiguration.Classes.Interfaces;
using QuadaVan.Revit.WPFStyles.Base;

namespace QuadaVan.CommonControls.UI.TreeConfiguration.Classes
{
    /// <summary>
    /// View model of the tree-configuration window: the tabs shown in its tree and the one selected.
    /// </summary>
    public class TreeWindowVM : BindableBase
    {
        private ObservableCollection<ITreeViewTabProvider> _tabs = new ObservableCollection<ITreeViewTabProvider>();
        public ObservableCollection<ITreeViewTabProvider> Tabs
        {
            get { return _tabs; }
            set { SetProperty(ref _tabs, value); }
        }

        private ITreeViewTabProvider _selectedTab;
        public ITreeViewTabProvider SelectedTab
        {
            get { return _selectedTab; }
            set { SetProperty(ref _selectedTab, value); }
        }
    }
}
