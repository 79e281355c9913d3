using Autodesk.Revit.DB;
using QuadaVan.Common.ValueProviders.Implementations.Parameters;
using QuadaVan.Common.ValueProviders.Interfaces;
using QuadaVan.ElementUtils;

namespace QuadaVan.Common.ValueProviders.Implementations.ElementProperties
{
    /// <summary>
    /// Provides the structural material of an element.
    /// Reads the structural material parameter; when it is empty or missing, the structural material type of a family instance is used.
    /// </summary>
    public class FamilyInstanceStructuralMaterialTypeValueProvider : IValueGeterAndSetter<Element, object>
    {
        /// <summary>
        /// Replaceable so another parameter lookup can be supplied; defaults to the built-in
        /// structural material parameter.
        /// </summary>
        public IValueProvider<Element, Parameter> ParameterProvider { get; set; } = new ParameterByFamilyBuiltInProvider(BuiltInParameter.STRUCTURAL_MATERIAL_PARAM);

        public object Provide(Element item)
        {
            try
            {
                var parameter = ParameterProvider.Provide(item);
                if (parameter != null)
                {
                    string value = ParameterUtils.GetParameterValueAsValueStringNotNullable(parameter, "");
                    // A blank parameter value falls back to the enum name of the instance's
                    // structural material type; for other elements the blank value is returned.
                    if (string.IsNullOrWhiteSpace(value))
                        if (item is FamilyInstance)
                            value = (item as FamilyInstance).StructuralMaterialType.ToString();
                    return value;
                }
                else
                {
                    // Without the parameter, elements that are not family instances get an empty
                    // string.
                    if (item is FamilyInstance)
                        return (item as FamilyInstance).StructuralMaterialType.ToString();

                }
            }
            catch
            {
            }
            return "";
        }

        /// <summary>
        /// Not supported.
        /// </summary>
        /// <param name="item"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool SetValue(Element item, object value)
        {
            return false;
        }
    }
}
