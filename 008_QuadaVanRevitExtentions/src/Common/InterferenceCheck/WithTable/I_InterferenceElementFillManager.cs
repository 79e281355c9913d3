/*
 * Fills spatial-element data. It reads int-keyed nested dictionaries of elements by category and a
 * dictionary of spatial elements, and fills the ref list of selected elements and the ref
 * element-to-space map. The Document is optional.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace QuadaVan.Revit.Extentions.Common.InterferenceCheck.WithTable
{
    public interface I_InterferenceElementFillManager
    {
        void FillSpatialElementCategoriesList(Dictionary<int, Dictionary<int, List<Element>>> spatialCategoryElements, Dictionary<int, SpatialElement> spatialElementsDictionary, ref List<Element> selectedElements, ref Dictionary<int, int> elementSpaceDictionary, Document doc = null);
    }
}
