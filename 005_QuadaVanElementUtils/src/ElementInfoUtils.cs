using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;

namespace QuadaVan.ElementUtils
{
    /// <summary>
    /// An element's type, family and type names.
    /// </summary>
    public static class ElementInfoUtils
    {
        /// <summary>
        /// The element's type as an element, looked up in the given document (the element's own when null).
        /// </summary>
        public static Element GetObjectTypeAsElement(this Element element, Document doc = null)
        {
            if (element == null)
            {
                return null;
            }
            return CollectorUtils.GetElement(doc ?? element.Document, element.GetTypeId());
        }

        public static Element GetElementType(Element element)
        {
            return GetObjectTypeAsElement(element);
        }

        public static string GetFamilyName(this Element element)
        {
            if (element is FamilyInstance instance)
            {
                return instance.Symbol?.FamilyName ?? string.Empty;
            }
            Element type = element as ElementType ?? GetObjectTypeAsElement(element);
            return (type as FamilySymbol)?.FamilyName ?? type?.Category?.Name ?? string.Empty;
        }

        /// <summary>
        /// "Family : Type" of the element, whatever the flag: its callers split the text at ':' and compare it with names taken without the flag.
        /// </summary>
        public static string GetFamilyAndTypeName(this Element element, bool flag = false)
        {
            if (element == null)
            {
                return string.Empty;
            }
            Element type = element is ElementType ? element : GetObjectTypeAsElement(element);
            return GetFamilyName(element) + " : " + (type?.Name ?? element.Name);
        }

        public static void GetFamilyAndTypeInfo(Element element, ref string familyName, ref string typeName, ref string familyAndTypeName, ref Space space)
        {
            if (element == null)
            {
                return;
            }
            familyName = GetFamilyName(element);
            typeName = GetObjectTypeAsElement(element)?.Name ?? element.Name;
            familyAndTypeName = familyName + " : " + typeName;
            space = element.GetSpace();
        }

        /// <summary>
        /// Changes the element's type; the element is looked up again afterwards.
        /// </summary>
        public static ElementId ChangeTypeId(ref Element element, ElementId typeId, out bool succeeded)
        {
            succeeded = false;
            if (element == null || typeId == null)
            {
                return ElementId.InvalidElementId;
            }
            try
            {
                ElementId changedId = element.ChangeTypeId(typeId);
                Document doc = element.Document;
                element = doc.GetElement(changedId != null && changedId != ElementId.InvalidElementId ? changedId : element.Id);
                succeeded = element != null && element.GetTypeId() == typeId;
                return changedId;
            }
            catch (Exception)
            {
                return ElementId.InvalidElementId;
            }
        }
    }
}
