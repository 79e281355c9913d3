/*
 * Finds a named parameter on the Family behind a family instance, taking the first match whose
 * IsShared equals the flag given at construction.
 */
using Autodesk.Revit.DB;
using QuadaVan.Common.ValueProviders.Interfaces;
using System.Linq;

namespace QuadaVan.Common.ValueProviders.Implementations.Parameters
{
    public class ParameterByFamilyParameterNameProvider : IValueProvider<Element, Parameter>
    {
        private bool _isShared;
        private string _parameterName;

        public ParameterByFamilyParameterNameProvider(string parameterName, bool isShared)
        {
            _parameterName = parameterName;
            _isShared = isShared;
        }

        public Parameter Provide(Element item)
        {
            if (item is FamilyInstance)
            {
                var family = (item as FamilyInstance)?.Symbol?.Family;

                var e = family as Element;
                if (e != null)
                {
                    // An element can carry several parameters with the same name, one shared and
                    // one not; the flag chooses between them, and with no match FirstOrDefault
                    // gives null.
                    var ps = e.GetParameters(_parameterName);
                    if (ps == null)
                    {
                        return null;
                    }

                    return ps.FirstOrDefault(x => x.IsShared == _isShared);
                }
            }

            // Elements that are not family instances, or lack a symbol or family, give null.
            return null;
        }
    }
}
