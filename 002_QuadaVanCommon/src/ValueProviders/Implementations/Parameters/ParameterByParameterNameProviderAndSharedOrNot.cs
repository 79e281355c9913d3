/*
 * Returns the first parameter on the element with the given name whose IsShared matches the
 * constructor flag; a null element, no match, or any exception during lookup gives null.
 */
using Autodesk.Revit.DB;
using QuadaVan.Common.ValueProviders.Interfaces;
using System.Linq;

namespace QuadaVan.Common.ValueProviders.Implementations.Parameters
{
    public class ParameterByParameterNameProviderAndSharedOrNot : IValueProvider<Element, Parameter>
    {
        private string _parameterName;
        private bool _isShared;

        public ParameterByParameterNameProviderAndSharedOrNot(string parameterName, bool isShared)
        {
            _parameterName = parameterName;
            _isShared = isShared;
        }

        public Parameter Provide(Element item)
        {
            try
            {
                var ps = item?.GetParameters(_parameterName);
                if (ps == null)
                {
                    return null;
                }

                // With the flag false and two same-named parameters, one shared and one not, the
                // non-shared one is returned; if only the shared one exists, the result is null.
                return ps.FirstOrDefault(x => x.IsShared == _isShared);
            }
            catch
            {
            }

            return null;
        }
    }
}
