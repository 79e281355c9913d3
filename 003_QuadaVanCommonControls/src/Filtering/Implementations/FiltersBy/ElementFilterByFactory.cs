/*
 * Builds ElementFilterBy descriptors for Revit parameters, either from a Parameter instance or
 * from a BuiltInParameter together with a storage type. Each descriptor gets a display name, an
 * identifier, its comparison criteria, a value provider that reads the parameter from an element,
 * a value checker, and converters to and from API values, all chosen by storage type.
 * Parameter-based filters on Double parameters with a valid unit type get unit-aware checking and
 * conversion through the document. Built-in filters always get EmptyValueConverter in both
 * directions and only check Integer values, and storage types outside Double, Integer and String
 * fall back to the Empty implementations.
 */
using System.Collections.Generic;
using QuadaVan.Common.Filtering.Implementations.CriteriaComparers;
using QuadaVan.Common.Filtering.Implementations.FiltersBy;
using QuadaVan.Common.Filtering.Interfaces;
using QuadaVan.Common.ValueChecking.Implementations;
using QuadaVan.Common.ValueChecking.Interfaces;
using QuadaVan.Common.ValueConverter.Implementations;
using QuadaVan.Common.ValueConverter.Interfaces;
using QuadaVan.Common.ValueProviders.Implementations.ParameterValues;
using QuadaVan.Common.ValueProviders.Implementations.ParameterValues.Double;
using QuadaVan.Common.ValueProviders.Implementations.ParameterValues.Integer;
using QuadaVan.Common.ValueProviders.Implementations.ParameterValues.String;
using QuadaVan.Common.ValueProviders.Implementations.Parameters;
using QuadaVan.Common.ValueProviders.Interfaces;
using QuadaVan.Revit.UnitUtilities;
using Autodesk.Revit.DB;

namespace QuadaVan.CommonControls.Filtering.Implementations.FiltersBy
{
    public static class ElementFilterByFactory
    {
        public static ElementFilterBy GetParameterFilter(Parameter parameter, Document doc)
        {
            return GetElementFilterByParameter(doc, parameter);
        }


        public static ElementFilterBy GetBuiltinParameterFilter(BuiltInParameter bic, Document doc, StorageType storageType)
        {
            return GetElementFilterByBuiltinParameter(doc, bic, storageType);
        }


        private static ElementFilterBy GetElementFilterByParameter(Document doc, Parameter par)
        {
            // The identifier is the definition name, so two parameters sharing a name produce
            // filters with the same Guid.
            var rVal = new ElementFilterBy()
            {
                Name = par.Definition.Name,
                Guid = par.Definition.Name,
                Criterias = GetCriterias(par.StorageType),
                ValueProvider = GetValueProvider(par),
                CriteriaValueChecker = GetValueChecker(doc, par),
                CriteriaValueConverterToApi = GetValueConverterToApi(doc, par),
                CriteriaValueConverterFromApi = GetValueConverterFromApi(doc, par),
            };
            return rVal;
        }

        private static ElementFilterBy GetElementFilterByBuiltinParameter(Document doc, BuiltInParameter bic, StorageType storageType)
        {
            // Name is the user-visible label Revit gives the enum member, while Guid is the
            // member's underlying integer as text, so the identifier does not depend on the label.
            var rVal = new ElementFilterBy()
            {
                Name = LabelUtils.GetLabelFor(bic),
                Guid = ((int)bic).ToString(),
                Criterias = GetCriterias(storageType),
                ValueProvider = GetValueProvider(bic, storageType),
                CriteriaValueChecker = GetValueChecker(doc, bic, storageType),
                CriteriaValueConverterToApi = GetValueConverterToApi(doc, bic, storageType),
                CriteriaValueConverterFromApi = GetValueConverterFromApi(doc, bic, storageType),
            };
            return rVal;
        }


        /// <summary>
        /// Only String and Double storage get real comparers; Integer, ElementId and None storage
        /// all receive a list holding just an EmptyCriteriaComparer, so integer parameters cannot
        /// be compared numerically through these criteria.
        /// </summary>
        public static List<ICriteriaComparer<object>> GetCriterias(StorageType storageType)
        {
            var defaults = new List<ICriteriaComparer<object>>
            {
                new EmptyCriteriaComparer()
            };
            var toString = CriteriaProvider.GetAllStringCriteriaComparers();
            var toDouble = CriteriaProvider.GetAllDoubleCriteriaComparers();

            if (storageType == StorageType.String)
            {
                return toString;
            }
            else if (storageType == StorageType.Double)
            {
                return toDouble;
            }
            else
            {
                return defaults;
            }
        }


        public static IValueGeterAndSetter<Element, object> GetValueProvider(Parameter par)
        {
            BuiltInParameter bip = BuiltInParameter.INVALID;
            // A parameter whose id matches a BuiltInParameter member is later looked up by that
            // member; any other parameter stays INVALID and is looked up by its definition name.
            if (System.Enum.IsDefined(typeof(BuiltInParameter), par.Id.IntegerValue))
            {
                // ElementId's text form is its integer value, and Enum.Parse accepts numeric
                // strings, so this yields the member whose value equals the id.
                bip = (BuiltInParameter)System.Enum.Parse(typeof(BuiltInParameter), "" + par.Id, true);
            }

            // The typed wrapper decides how the raw parameter value is read; ElementId and None
            // storage end in EmptyValueProvider.
            if (par.StorageType == StorageType.Double)
            {
                return new DoubleByParamValueProvider(GetParameterProvider(par.Definition.Name, bip));
            }
            else if (par.StorageType == StorageType.Integer)
            {
                return new IntegerByParamValueProvider(GetParameterProvider(par.Definition.Name, bip));
            }
            else if (par.StorageType == StorageType.String)
            {
                return new StringByParamValueProvider(GetParameterProvider(par.Definition.Name, bip));
            }
            else
            {
                return new EmptyValueProvider();
            }
        }

        public static IValueGeterAndSetter<Element, object> GetValueProvider(BuiltInParameter bic, StorageType storageType)
        {
            if (storageType == StorageType.Double)
            {
                return new DoubleByParamValueProvider(GetParameterProvider(bic));
            }
            else if (storageType == StorageType.Integer)
            {
                return new IntegerByParamValueProvider(GetParameterProvider(bic));
            }
            else if (storageType == StorageType.String)
            {
                return new StringByParamValueProvider(GetParameterProvider(bic));
            }
            else
            {
                return new EmptyValueProvider();
            }
        }


        /// <summary>
        /// Double parameters with a unit type accepted by MyUnit are checked against the document's
        /// units through ApiValueChecker; Double without a valid unit type uses DoubleValueChecker,
        /// Integer uses IntegerValueChecker, and String or other storage uses EmptyValueChecker.
        /// </summary>
        private static IValueCheckForObject GetValueChecker(Document doc, Parameter par)
        {
            if (par.StorageType == StorageType.Double)
            {
                if (MyUnit.IsValidUnitType(par.Definition.UnitType))
                {
                    return new ApiValueChecker(doc, par.Definition.UnitType);
                }
                else
                {
                    return new DoubleValueChecker();
                }
            }
            else if (par.StorageType == StorageType.Integer)
            {
                return new IntegerValueChecker();
            }
            else
                return new EmptyValueChecker();
        }


        /// <summary>
        /// Unlike the Parameter overload, Double storage gets EmptyValueChecker here, because the
        /// document and built-in parameter are not consulted.
        /// </summary>
        private static IValueCheckForObject GetValueChecker(Document doc, BuiltInParameter bic, StorageType storageType)
        {
            if (storageType == StorageType.Integer)
            {
                return new IntegerValueChecker();
            }
            else
                return new EmptyValueChecker();
        }


        /// <summary>
        /// Conversion is unit based, so it applies only to Double parameters with a valid unit
        /// type; every other case returns EmptyValueConverter.
        /// </summary>
        public static IValueConverter<object, object> GetValueConverterToApi(Document doc, Parameter par)
        {
            if (par.StorageType == StorageType.Double && MyUnit.IsValidUnitType(par.Definition.UnitType))
            {
                return new ToApiValueConverter(doc, par.Definition.UnitType);
            }
            else
            {
                return new EmptyValueConverter();
            }
        }


        /// <summary>
        /// All three arguments are ignored and an EmptyValueConverter is always returned.
        /// </summary>
        public static IValueConverter<object, object> GetValueConverterToApi(Document doc, BuiltInParameter bic, StorageType storageType)
        {
            return new EmptyValueConverter();
        }


        /// <summary>
        /// Uses the same condition as GetValueConverterToApi, so a filter gets either both unit
        /// converters or neither.
        /// </summary>
        public static IValueConverter<object, object> GetValueConverterFromApi(Document doc, Parameter par)
        {
            if (par.StorageType == StorageType.Double && MyUnit.IsValidUnitType(par.Definition.UnitType))
            {
                return new FromApiValueConverter(doc, par.Definition.UnitType);
            }
            else
            {
                return new EmptyValueConverter();
            }
        }


        /// <summary>
        /// All three arguments are ignored and an EmptyValueConverter is always returned, matching
        /// the ToApi overload.
        /// </summary>
        public static IValueConverter<object, object> GetValueConverterFromApi(Document doc, BuiltInParameter bic, StorageType storageType)
        {
            return new EmptyValueConverter();
        }

        /// <summary>
        /// These are exactly the storage types for which GetValueProvider returns a typed provider
        /// instead of EmptyValueProvider.
        /// </summary>
        public static bool IsValidParameterForFiltering(Parameter par)
        {
            return par.StorageType == StorageType.Double ||
                   par.StorageType == StorageType.String ||
                   par.StorageType == StorageType.Integer;
        }



        /// <summary>
        /// INVALID marks a parameter with no built-in match, so it is found on each element by
        /// name; otherwise the built-in id is used.
        /// </summary>
        private static IValueProvider<Element, Parameter> GetParameterProvider(string parameterName, BuiltInParameter bip)
        {
            IValueProvider<Element, Parameter> parameterProvider = new EmptyParameterProvider();
            if (bip != BuiltInParameter.INVALID)
            {
                parameterProvider = new ParameterByBuiltInProvider(bip);
            }
            else
            {
                parameterProvider = new ParameterByParameterNameProvider(parameterName);
            }

            return parameterProvider;
        }
        private static IValueProvider<Element, Parameter> GetParameterProvider(BuiltInParameter bip)
        {
            return new ParameterByBuiltInProvider(bip);
        }
    }
}
