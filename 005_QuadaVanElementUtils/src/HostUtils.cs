using Autodesk.Revit.DB;

namespace QuadaVan.ElementUtils
{
    /// <summary>
    /// Hosts of family instances and how families are hosted.
    /// </summary>
    public static partial class HostUtils
    {
        /// <summary>
        /// The host of the element: a family instance's host, else the element its host id parameter names.
        /// Not an extension: element.GetHost() is CalculatedParams'.
        /// </summary>
        public static Element GetHost(Element element)
        {
            return element?.GetHostElement();
        }

        /// <summary>
        /// How the family of the type is hosted (its family's hosting behaviour parameter); None when the family does not say.
        /// </summary>
        public static FamilyHostingBehavior GetFamilyHostingBehavior(FamilySymbol symbol)
        {
            Parameter parameter = symbol?.Family?.get_Parameter(BuiltInParameter.FAMILY_HOSTING_BEHAVIOR);
            if (parameter != null && System.Enum.IsDefined(typeof(FamilyHostingBehavior), parameter.AsInteger()))
            {
                return (FamilyHostingBehavior)parameter.AsInteger();
            }
            return FamilyHostingBehavior.None;
        }
    }
}
