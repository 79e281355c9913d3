/*
 * Builds the filters offered for Sort & Mark element-filter rules. Each parameter that can be read
 * as a Revit parameter becomes an ElementFilterBy. GetParameterProvider chooses how that parameter
 * is found from its kind and source, the storage type then picks the value provider and the
 * criteria comparers, and the parameter's ID value becomes the filter's guid. Calculated
 * parameters get no filter, and neither do those read from the host, host type or space.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.Revit.DB;

using QuadaVan.Common.Filtering.Implementations.CriteriaComparers;
using QuadaVan.Common.Filtering.Implementations.FiltersBy;
using QuadaVan.Common.Filtering.Interfaces;
using QuadaVan.Common.ValueConverter.Implementations;
using QuadaVan.Common.ValueProviders.Implementations.ParameterValues.Double;
using QuadaVan.Common.ValueProviders.Implementations.ParameterValues.Integer;
using QuadaVan.Common.ValueProviders.Implementations.ParameterValues.String;
using QuadaVan.Common.ValueProviders.Implementations.Parameters;
using QuadaVan.Common.ValueProviders.Interfaces;
using QuadaVan.Revit.Extentions.Common.Controls.SortMarkClasses.Config;
using QuadaVan.Revit.Extentions.Common.Controls.SortMarkClasses.ElementData;

namespace QuadaVan.Revit.Extentions.Common.Controls.SortMarkClasses.Forms
{
    /// <summary>
    /// Sort &amp; Mark window. The tree uses only the list of filters it offers.
    /// </summary>
    public partial class FormSortMark : Form
    {
        /// <summary>
        /// One filter for each parameter read from the element, its type or its family: it reads the parameter's
        /// value and offers the criteria of its value type. Its guid is the parameter's ID.
        /// </summary>
        public static List<IFilterBy<Element, object>> FillAvailableFiltersCollection(SMParameters parameters, Document doc)
        {
            // The filters follow the order of the parameters. A parameter that gets no provider is
            // skipped and leaves no entry.
            var filters = new List<IFilterBy<Element, object>>();
            foreach (SMParameter parameter in parameters)
            {
                IValueProvider<Element, Parameter> parameterProvider = GetParameterProvider(parameter);
                // A null provider means the parameter cannot be located on an element as a Revit
                // parameter, so no filter can read it.
                if (parameterProvider == null)
                    continue;

                // Name comes from SMParameter.ToString: DisplayName, or InternalName when it is
                // null, followed by the postfix. For example, "Instance: Zone".
                var filter = new ElementFilterBy
                {
                    Guid = parameter.ID().Value,
                    Name = parameter.ToString(),
                    CriteriaValueConverterToApi = new EmptyValueConverter(),
                    CriteriaValueConverterFromApi = new EmptyValueConverter()
                };
                // The switch goes by StorageType, not DisplayType. An ElementId parameter that is
                // shown as text is still read as an ElementId and compared with the numeric
                // criteria.
                switch (parameter.StorageType)
                {
                    case SMParameter.ParameterStorageType.Double:
                        filter.ValueProvider = new DoubleByParamValueProvider(parameterProvider);
                        filter.Criterias = CriteriaProvider.GetAllDoubleCriteriaComparers();
                        break;
                    // Integer and ElementId values are offered the same comparer set as Double
                    // values.
                    case SMParameter.ParameterStorageType.Integer:
                        filter.ValueProvider = new IntegerByParamValueProvider(parameterProvider);
                        filter.Criterias = CriteriaProvider.GetAllDoubleCriteriaComparers();
                        break;
                    case SMParameter.ParameterStorageType.ElementId:
                        filter.ValueProvider = new ElementIdByParamValueProvider(parameterProvider);
                        filter.Criterias = CriteriaProvider.GetAllDoubleCriteriaComparers();
                        break;
                    // String storage, and any other value, is read as text and offered the string
                    // comparers.
                    default:
                        filter.ValueProvider = new StringByParamValueProvider(parameterProvider);
                        filter.Criterias = CriteriaProvider.GetAllStringCriteriaComparers();
                        break;
                }
                filters.Add(filter);
            }
            return filters;
        }

        private static IValueProvider<Element, Parameter> GetParameterProvider(SMParameter parameter)
        {
            // Only Revit parameters, built-in or by name, can get a provider. Calculated ones
            // return null here.
            bool builtIn = parameter.Type == SMParameter.ParameterType.BuildInParameter;
            if (!builtIn && parameter.Type != SMParameter.ParameterType.Parameter)
                return null;
            BuiltInParameter bip = BuiltInParameter.INVALID;
            // A built-in parameter is stored by its enum name, as SMParameterAnalizer writes it
            // with bip.ToString(). That name must parse back to a BuiltInParameter. If it does
            // not, the parameter gets no provider.
            if (builtIn && !Enum.TryParse(parameter.InternalName, out bip))
                return null;

            switch (parameter.Source)
            {
                case SMParameter.ParameterSource.Instance:
                case SMParameter.ParameterSource.InstanceShared:
                    // A built-in parameter is found by its enum value. A named parameter is found
                    // by its name, and the provider is also told whether the source is the shared
                    // one.
                    return builtIn
                        ? (IValueProvider<Element, Parameter>)new ParameterByBuiltInProvider(bip)
                        : new ParameterByParameterNameProviderAndSharedOrNot(parameter.InternalName, parameter.Source == SMParameter.ParameterSource.InstanceShared);
                case SMParameter.ParameterSource.Type:
                case SMParameter.ParameterSource.TypeShared:
                    return builtIn
                        ? (IValueProvider<Element, Parameter>)new ParameterByTypeBuiltInProvider(bip)
                        : new ParameterByTypeParameterNameProviderAndSharedOrNot(parameter.InternalName, parameter.Source == SMParameter.ParameterSource.TypeShared);
                // A family parameter found by name is always looked up with the shared flag set to
                // false.
                case SMParameter.ParameterSource.Family:
                    return builtIn
                        ? (IValueProvider<Element, Parameter>)new ParameterByFamilyBuiltInProvider(bip)
                        : new ParameterByFamilyParameterNameProvider(parameter.InternalName, false);
                // Host, HostType and Space sources have no provider here, so they get no filter.
                default:
                    return null;
            }
        }
    }
}
