/*
 * Builds a grouping key for an element from four hyphen-joined parts. The parts are its category
 * id, a family or type name, an "A" when it sits in an assembly, and a "G" when it sits in a
 * group. The name is the family parameter's value string, with fallbacks when that is blank.
 */
using Autodesk.Revit.DB;
using QuadaVan.Common.ValueProviders.Interfaces;
using QuadaVan.ElementUtils;

namespace QuadaVan.Common.ValueProviders.Implementations.ElementUniqueIds
{
    public class ElementCategoryFamilyAssemblyGroupKeyProvider : IValueProvider<Element, string>
    {
        /// <summary>
        /// Provides the key by element's category id -> family -> assembly membership -> group membership
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns></returns>
        public string Provide(Element item)
        {
            string familyLookUp =
                ParameterUtils.GetParameterValueAsValueStringNotNullable(
                    ParameterUtils.GetParameter(item, BuiltInParameter.ELEM_FAMILY_PARAM), "");
            if (string.IsNullOrWhiteSpace(familyLookUp))
            {
                 // Fallback order: start from the element's name, then replace it with the
                 // type-name parameter of the element's type if it has one, else of the element
                 // itself if it is an ElementType; a Family keeps its own name.
                 var type = item?.Document.GetElement(item?.GetTypeId());
                 familyLookUp = item?.Name ?? "";
                if (type != null)
                {
                    familyLookUp =
                        ParameterUtils.GetParameterValueAsStringNotNullable(
                            ParameterUtils.GetParameter(type, BuiltInParameter.ALL_MODEL_TYPE_NAME),"");
                }
                else if(item is ElementType)
                {
                    familyLookUp =
                        ParameterUtils.GetParameterValueAsStringNotNullable(
                            ParameterUtils.GetParameter(item, BuiltInParameter.ALL_MODEL_TYPE_NAME),"");
                }
                else if (item is Family)
                {
                    familyLookUp = item.Name;
                }
            }

            string byElementId = item?.AssemblyInstanceId != ElementId.InvalidElementId ? "A" : "";
            string byGroupId = item?.GroupId != ElementId.InvalidElementId ? "G" : "";

            // For example, category id 5, name "Door", in a group but no assembly gives
            // "5-Door--G".
            return $"{item?.Category?.Id.IntegerValue}-{familyLookUp}-{byElementId}-{byGroupId}";
        }
    }
}
