/*
 * Selection view model for ordering options. At construction it loads the options from the
 * provider and selects the one whose Guid matches, announcing each selection through the event
 * aggregator.
 */
using System.Collections.Generic;
using System.Linq;
using Prism.Events;
using QuadaVan.Common.Events;
using QuadaVan.Common.Ordering.Interfaces;
using QuadaVan.Common.ValueProviders.Interfaces;
using QuadaVan.Revit.WPFStyles.Base;
using Autodesk.Revit.DB;

namespace QuadaVan.Common.Ordering.ViewModel
{
    public class OrderByViewModel<T> : BindableBase
    {
        #region DI
        private IEventAggregator _eventAggregator;
        private IProvider<List<IOrderBy<List<T>>>> _orderByCollectionProvider;
        private IOrderBy<List<T>> _selectedItem;
        public IOrderBy<List<T>> SelectedItem
        {
            get => _selectedItem;
            set
            {
                SetProperty(ref _selectedItem, value);
                // Publish runs on every assignment, after SetProperty, with the new value; with no
                // event aggregator nothing is published.
                _eventAggregator?.GetEvent<ItemChangedEvent<IOrderBy<List<T>>>>().Publish(_selectedItem);
            }
        }
        private List<IOrderBy<List<T>>> _items;
        public List<IOrderBy<List<T>>> Items
        {
            get => _items;
            set
            {
                SetProperty(ref _items, value);
            }
        }
        #endregion

        #region ctor
        public OrderByViewModel(string guid, IEventAggregator eventAggregator, IProvider<List<IOrderBy<List<T>>>> orderByCollectionProvider)
        {
            _eventAggregator = eventAggregator;
            _orderByCollectionProvider = orderByCollectionProvider;
            Initialize(guid);
        }

         private void Initialize(string guid)
        {
            // Items must be loaded before SetSelected, which searches them.
            Items = _orderByCollectionProvider.Provide();
            SetSelected(guid);
        }

        public void SetSelected(string guid)
        {
            // An unknown guid falls back to the first option, or to null when the list is empty;
            // for example, guid "x" against options A and B selects A.
            SelectedItem = Items.Find(x => x.Guid == guid) ?? Items.FirstOrDefault();
        }
        #endregion
    }
}
