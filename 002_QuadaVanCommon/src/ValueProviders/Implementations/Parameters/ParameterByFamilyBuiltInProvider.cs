/*
 * Reads a built-in parameter from the Family behind a family instance rather than from the
 * instance itself, reaching it through the instance's symbol.
 */
using Autodesk.Revit.DB;
using QuadaVan.Common.ValueProviders.Interfaces;
using QuadaVan.ElementUtils;

namespace QuadaVan.Common.ValueProviders.Implementations.Parameters
{
    public class ParameterByFamilyBuiltInProvider : IValueProvider<Element, Parameter>
    {
        private BuiltInParameter _parameter;

        public ParameterByFamilyBuiltInProvider(BuiltInParameter parameter)
        {
            _parameter = parameter;
        }

        public Parameter Provide(Element item)
        {
            if (item is FamilyInstance)
            {
                var family = (item as FamilyInstance)?.Symbol?.Family;

                var e = family as Element;
                if (e != null)
                {
                    return ParameterUtils.GetParameter(e, _parameter);
                }
            }

            // Non-instances, and instances whose symbol or family is missing, give null.
            return null;
        }
    }
}
