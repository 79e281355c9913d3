/*
 * View model for one filter row, where the user picks a filter from AvailableFilters, then a
 * criteria from that filter's own list, then types a search term. Changing CurrentFilter
 * re-notifies the criteria list and CurrentCriteria, since both are derived from the filter, and
 * once Lodaded is set it also clears the term. Changing CurrentCriteria decides through
 * CheckIfSearchCriteriasAreAvailable whether a term is shown at all. Validation runs through the
 * IDataErrorInfo indexer, which rebuilds the CurrentSearchTerm error from the filter's
 * CriteriaValueChecker each time the binding asks.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using QuadaVan.Common.Filtering.Implementations.CriteriaComparers;
using QuadaVan.Common.Filtering.Interfaces;
using QuadaVan.Revit.WPFStyles.Base;
using BooleanComparers = QuadaVan.Common.Filtering.Implementations.CriteriaComparers.BooleanComparers;

namespace QuadaVan.Common.Filtering.Model
{
    public class FilterVmModelExtended<T, TValue>: ViewModelBaseWithUIValidation, IDataErrorInfo
    {
        #region Fields & propeties
        private IFilterBy<T, TValue> _currentFilter;
        private List<IFilterBy<T, TValue>> _availableFilters=new List<IFilterBy<T, TValue>>();
        public List<IFilterBy<T, TValue>> AvailableFilters
        {
            get => _availableFilters;
            set
            {
                SetProperty(ref _availableFilters, value);
            }
        }
        /// <summary>
        /// Derived from the current filter, with a new empty list when no filter is chosen, so
        /// bindings never read null here.
        /// </summary>
        public List<ICriteriaComparer<TValue>> AvailableCriterias => CurrentFilter != null
            ? CurrentFilter.Criterias
            : new List<ICriteriaComparer<TValue>>();

        private ICriteriaComparer<TValue> _currentCriteria;
        public IFilterBy<T, TValue> CurrentFilter
        {
            get => _currentFilter;
            set
            {
                SetProperty(ref _currentFilter, value);
                // The criteria list and the effective criteria both depend on the filter, so
                // bindings must be told to re-read them.
                OnPropertyChanged("AvailableCriterias");
                OnPropertyChanged("CurrentCriteria");
                // Before Lodaded is set, assigning the initial filter keeps any preset term;
                // afterwards a filter change clears the term typed for the previous filter.
                if (Lodaded)
                {
                CurrentSearchTerm = "";
                OnPropertyChanged("CurrentSearchTerm");
                }
            }
        }
        
        public ICriteriaComparer<TValue> CurrentCriteria
        {
            get
            {             
                // When nothing is stored, or the stored criteria's Guid is not in the current list
                // (for example after switching filters), the first available criteria is returned,
                // or null if the list is empty; the field itself is not changed.
                if(_currentCriteria == null || AvailableCriterias.All(x => x.Guid != _currentCriteria.Guid)) 
                return AvailableCriterias.FirstOrDefault();
                
                return _currentCriteria;
            }
            set
            {
                SetProperty(ref _currentCriteria, value);
                // The check may clear the term field directly, so CurrentSearchTerm is
                // re-announced afterwards.
                CheckIfSearchCriteriasAreAvailable();
                OnPropertyChanged("CurrentSearchTerm");
            }
        }

        #region Check_If_SearchCriteriasAreAvailable
        /// <summary>
        /// Method check if current selection is one of following search criterias: ELEMENT_IS_EMPTY, PARAMETER_IS_EMPTY, PARAMETER_IS_NOT_EMPTY, Yes, No
        /// this criterias should hide ussualy the search term text 
        /// </summary>
        public void CheckIfSearchCriteriasAreAvailable()
        {
            // Reads the stored field rather than the getter's fallback, so while nothing is stored
            // the term is hidden.
            if( _currentCriteria == null || _currentCriteria?.Guid == EmptyCriteriaComparer.EmptyCriteriaComparerGUID ||
                _currentCriteria?.Guid == ParameterNotNullCriteriaComparer.ValueNotNullCriteriaComparerGUID ||
                _currentCriteria?.Guid == ParameterNullCriteriaComparer.ValueNullCriteriaComparerGUID||
                _currentCriteria?.Guid == BooleanComparers.BooleanYes.BooleanYesGuid||
                _currentCriteria?.Guid == BooleanComparers.BooleanNo.BooleanNoGuid  )
            {         
                SearchTermAvailable = false;
                // Written to the field without notification; the CurrentCriteria setter raises it
                // after this returns.
                _currentSearchTerm = "";
                return;
            }

            SearchTermAvailable = true; 
           
        }
        #endregion

        private string _currentSearchTerm;
        public string CurrentSearchTerm
        {
            get => _currentSearchTerm;
            set
            {
                SetProperty(ref _currentSearchTerm, value);
            }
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

        private bool _searchTermAvailable = true;
        public bool SearchTermAvailable { get => _searchTermAvailable; set
            {
                SetProperty(ref _searchTermAvailable, value);
                 // Re-announcing the term makes the binding query the indexer again, which
                 // refreshes its error.
                 OnPropertyChanged("CurrentSearchTerm");                    
            } }
        #endregion

        #region IDataErroInfo

        public string Error => string.Empty;

        /// <summary>
        /// Gate for the search-term reset in the CurrentFilter setter.
        /// </summary>
        public bool Lodaded { get; set; }

        /// <summary>
        /// method based on IDataErrorInfo interface. If in <see cref="CollectErrors"/>  a validation is invalid then Ierror icon appears on ui
        /// </summary>
        /// <param name="columnName"></param>
        /// <returns></returns>
        public string this[string columnName]
        {
            get
            {
                // Only CurrentSearchTerm is validated here; other columns get whatever error
                // _uiErrors already holds, or an empty string.
                if (columnName == nameof(CurrentSearchTerm ))
                {
                    CollectErrors();
                }

                if (!_uiErrors.ContainsKey(columnName))
                    return string.Empty;
                return _uiErrors[columnName];
            }
        }
        #region ProcessErrors
        /// <summary>
        /// method collects errors ( See <see cref="ViewModelBaseWithUIValidation._uiErrors"/>). If dit errors exist then IE rror icon appears around filed
        /// </summary>
        private void CollectErrors()
        {
            // The old error is removed first, so a term that now passes loses its error icon.
            RemoveUIValidationError(nameof(CurrentSearchTerm));
            // A hidden term is reset to empty instead of being validated.
            if (SearchTermAvailable)
            {
                var message = "";
                // An error is added only when the filter has a checker and CheckValue rejects the
                // term; a blank CheckMessage adds none.
                if (_currentFilter?.CriteriaValueChecker != null && !_currentFilter.CriteriaValueChecker.CheckValue(_currentSearchTerm))
                {
                    message = _currentFilter.CriteriaValueChecker.CheckMessage;
                }

                if (!string.IsNullOrWhiteSpace(message))
                    AddUIValidationError(nameof(CurrentSearchTerm), message);
            }
            else CurrentSearchTerm = "";
        }
        #endregion
        #endregion
    }
}
