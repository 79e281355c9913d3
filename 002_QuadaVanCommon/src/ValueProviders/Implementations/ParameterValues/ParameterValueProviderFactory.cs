/*
 * Picks a getter and setter for a parameter from its StorageType. Double, Integer, ElementId and
 * String each map to their own provider, and a null parameter or any other storage type gets the
 * no-op EmptyValueProvider.
 */
using System;
using Autodesk.Revit.DB;
using QuadaVan.Common.ValueProviders.Implementations.ParameterValues.Double;
using QuadaVan.Common.ValueProviders.Implementations.ParameterValues.Integer;
using QuadaVan.Common.ValueProviders.Implementations.ParameterValues.String;
using QuadaVan.Repository.Data.Factory.Interfaces;
using QuadaVan.Common.ValueProviders.Interfaces;

namespace QuadaVan.Common.ValueProviders.Implementations.ParameterValues
{
    public class ParameterValueProviderFactory : IFactory<IValueGeterAndSetter<Element, Object>, Parameter>
    {
        public IValueGeterAndSetter<Element, Object> Construct(Parameter p)
        {
            IValueGeterAndSetter<Element, Object> result = new EmptyValueProvider();

            if (p != null)
            {
                switch (p.StorageType)
                {
                    case StorageType.Double:
                        // Products are built with parameterless constructors, so the caller must
                        // set ParameterProvider on them before use; the parameter passed in only
                        // selects the class.
                        result = new DoubleByParamValueProvider();
                        break;
                    case StorageType.Integer:
                        result = new IntegerByParamValueProvider();
                        break;
                    case StorageType.ElementId:
                        // ElementId storage yields the referenced element itself, not its name.
                        result = new ElementIdByParamValueProvider();
                        break;
                    case StorageType.String:
                        result = new StringByParamValueProvider();
                        break;
                }
            }

            return result;
        }
    }
}
