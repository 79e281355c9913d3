using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace QuadaVan.Revit.Extentions.Utilities
{
    /// <summary>
    /// Views: a 3D view looking along a direction; showing and selecting elements.
    /// </summary>
    public static class ViewUtils
    {
        /// <summary>
        /// A new isometric 3D view looking along the direction (inside the caller's transaction).
        /// </summary>
        public static View3D NewView3D(Document document, XYZ viewDirection)
        {
            ViewFamilyType viewFamilyType = new FilteredElementCollector(document).OfClass(typeof(ViewFamilyType))
                .Cast<ViewFamilyType>().First(x => x.ViewFamily == ViewFamily.ThreeDimensional);
            View3D view = View3D.CreateIsometric(document, viewFamilyType.Id);
            XYZ forward = viewDirection.Normalize();
            XYZ up = forward.IsAlmostEqualTo(XYZ.BasisZ) || forward.IsAlmostEqualTo(XYZ.BasisZ.Negate())
                ? XYZ.BasisY
                : forward.CrossProduct(XYZ.BasisZ).CrossProduct(forward).Normalize();
            view.SetOrientation(new ViewOrientation3D(XYZ.Zero - forward * 100, up, forward));
            return view;
        }

        /// <summary>
        /// Selects the elements of the active document and zooms to them.
        /// </summary>
        public static void ShowAndSelectElements(List<Element> elements)
        {
            if (elements == null || elements.Count == 0)
                return;
            var uiDocument = new UIDocument(elements[0].Document);
            ICollection<ElementId> ids = elements.Where(x => x.Document.Equals(elements[0].Document)).Select(x => x.Id).ToList();
            uiDocument.Selection.SetElementIds(ids);
            uiDocument.ShowElements(ids);
        }
    }
}
