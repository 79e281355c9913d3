/*
 * Bindable view model for a combo box. AvailableItems holds the DisplayModel<T> entries on offer,
 * and CurrentItem holds the selected T value. Both setters go through SetProperty from
 * BindableBase.
 */
using QuadaVan.Common.Model;
using QuadaVan.Revit.WPFStyles.Base;
using System.Collections.ObjectModel;

namespace QuadaVan.CommonControls.UI.DisplayModel
{
    public class ComboBoxVm<T> : BindableBase
    {
        private T _currentItem;
        public virtual T CurrentItem
        {
            get { return _currentItem; }
            set { SetProperty(ref _currentItem, value); }
        }
        /// <summary>
        /// Starts empty and non-null, so bindings see a list before any items are added. The setter
        /// can still replace it.
        /// </summary>
        private ObservableCollection<DisplayModel<T>> _availableItems = new ObservableCollection<DisplayModel<T>>();
        public ObservableCollection<DisplayModel<T>> AvailableItems
        {
            get { return _availableItems; }
            set { SetProperty(ref _availableItems, value); }
        }
    }
}
