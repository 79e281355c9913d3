/*
 * Returns the first parameter on the element's type that has the given name and whose IsShared
 * matches the constructor flag. A missing type, no match, or an exception from GetParameters gives
 * null.
 */
using Autodesk.Revit.DB;
using QuadaVan.Common.ValueProviders.Interfaces;
using QuadaVan.ElementUtils;
using System.Linq;

namespace QuadaVan.Common.ValueProviders.Implementations.Parameters
{
    public class ParameterByTypeParameterNameProviderAndSharedOrNot : IValueProvider<Element, Parameter>
    {
        private string _parameterName;
        private bool _isShared;

        public ParameterByTypeParameterNameProviderAndSharedOrNot(string parameterName, bool isShared)
        {
            _parameterName = parameterName;
            _isShared = isShared;
        }

        public Parameter Provide(Element item)
        {
            // The type is resolved outside the try, so an exception from GetElementType reaches
            // the caller instead of becoming null.
            Element type = ElementInfoUtils.GetElementType(item);
            try
            {
                var ps = type?.GetParameters(_parameterName);
                if (ps == null)
                {
                    return null;
                }

                return ps.FirstOrDefault(x => x.IsShared == _isShared);
            }
            catch
            {
            }

            return null;
        }
    }
}
