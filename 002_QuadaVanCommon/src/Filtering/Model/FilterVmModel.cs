/*
 * Bindable view-model state for one filter row. It holds the filter-by choices, the chosen filter,
 * the comparer picked from that filter's Criterias, the search text, a boolean join operation and
 * that operation's visibility. Setting CurrentFilter also raises change notices for the derived
 * AvailableCriterias and CurrentCriteria, so bound views refresh them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using QuadaVan.Common.Filtering.Interfaces;
using QuadaVan.Revit.WPFStyles.Base;

namespace QuadaVan.Common.Filtering.Model
{
    public class FilterVmModel<T, TValue> : BindableBase
    {
        #region public properties
        private List<IFilterBy<T, TValue>> _availableFilters = new List<IFilterBy<T, TValue>>();
        public List<IFilterBy<T, TValue>> AvailableFilters
        {
            get => _availableFilters;
            set => SetProperty(ref _availableFilters, value);
        }

        public List<ICriteriaComparer<TValue>> AvailableCriterias
        {
            // When no filter is chosen, this returns a newly built empty list on each read, so
            // bindings never see null.
            get => CurrentFilter != null ? CurrentFilter.Criterias : new List<ICriteriaComparer<TValue>>();
        }

        private IFilterBy<T, TValue> _currentFilter;
        public IFilterBy<T, TValue> CurrentFilter
        {
            get => _currentFilter;
            set
            {
                SetProperty(ref _currentFilter, value);
                // These two dependent notices are raised on every assignment, outside SetProperty.
                OnPropertyChanged(nameof(AvailableCriterias));
                OnPropertyChanged(nameof(CurrentCriteria));
            }
        }

        private ICriteriaComparer<TValue> _currentCriteria;
        public ICriteriaComparer<TValue> CurrentCriteria
        {
            get
            {
                // Matching is by Guid, not by reference. When switching between CriteriaProvider
                // lists, an existence check is kept because its Guid is in both lists, while a
                // stored IsDoubleLess is absent from the text list and falls back.
                if (_currentCriteria == null ||
                    AvailableCriterias.All(x => x.Guid != _currentCriteria.Guid))
                {
                    // The field itself is left unchanged, so going back to a filter that offers
                    // the stored comparer selects it again. This returns null when the list is
                    // empty.
                    return AvailableCriterias.FirstOrDefault();
                }
                else
                {
                    return _currentCriteria;
                }
            }
            set => SetProperty(ref _currentCriteria, value);
        }

        private string _currentSearchTerm;
        public string CurrentSearchTerm
        {
            get => _currentSearchTerm;
            set => SetProperty(ref _currentSearchTerm, value);
        }

        private FilterBooleanOperation _currentBooleanOperation;
        public FilterBooleanOperation CurrentBooleanOperation
        {
            get => _currentBooleanOperation;
            set => SetProperty(ref _currentBooleanOperation, value);
        }

        private Visibility _booleanOperationVisibility;
        public Visibility BooleanOperationVisibility
        {
            get => _booleanOperationVisibility;
            set => SetProperty(ref _booleanOperationVisibility, value);
        }

        #endregion
    }
}
