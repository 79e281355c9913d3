using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

using QuadaVan.Revit.Extentions.InsertElements.VirtualGrid;

namespace QuadaVan.Revit.Extentions.InsertElements.Grouping
{
    /// <summary>
    /// Placing grouped elements on the points of a grid.
    /// </summary>
    public static class PlacementGridUtilities
    {
        /// <summary>
        /// Moves each element, in plan only (its height is kept), onto the grid point of its index (points counted
        /// row by row); elements beyond the points stay.
        /// </summary>
        public static void MoveXYElementsToPoints(List<InsertedElement> elements, XYZ[,] coords)
        {
            List<XYZ> points = coords.Cast<XYZ>().Where(x => x != null).ToList();
            foreach (InsertedElement element in elements)
            {
                if (element.Index < 0 || element.Index >= points.Count || !(element.Fi?.Location is LocationPoint location))
                    continue;
                XYZ target = points[element.Index];
                XYZ move = new XYZ(target.X - location.Point.X, target.Y - location.Point.Y, 0);
                if (!move.IsZeroLength())
                    ElementTransformUtils.MoveElement(element.Fi.Document, element.Fi.Id, move);
            }
        }
    }
}
