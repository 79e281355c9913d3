using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace QuadaVan.ElementUtils.GeometryUtils
{
    /// <summary>
    /// The outermost points of a set of points along two directions.
    /// </summary>
    public class MostDistantPoints
    {
        public XYZ Left { get; set; }

        public XYZ Right { get; set; }

        public XYZ Bottom { get; set; }

        public XYZ Top { get; set; }
    }

    /// <summary>
    /// Boundaries of elements: sketch curves found by deleting the element, extreme points along a direction.
    /// </summary>
    public static class ElementGeometryBoundaryUtils
    {
        /// <summary>
        /// The curves of the floor's sketch: the floor is deleted in a sub-transaction that is rolled back; the curve
        /// elements among the deleted ids are read once the rollback has restored them.
        /// </summary>
        public static List<Curve> GetBoundaryCurvesByDeletingElement(Floor floor)
        {
            ICollection<ElementId> deleted = new List<ElementId>();
            Document doc = floor.Document;
            using (SubTransaction st = new SubTransaction(doc))
            {
                st.Start();
                try
                {
                    deleted = doc.Delete(floor.Id);
                }
                catch
                {
                }
                st.RollBack();
            }
            return deleted.Select(id => doc.GetElement(id) as CurveElement).Where(c => c != null).Select(c => c.GeometryCurve).ToList();
        }

        public static void GetMostDistantPointsOfElement(FamilyInstance fi, XYZ direction, ref XYZ first, ref XYZ second)
        {
            List<XYZ> points = GetSolidPoints(fi?.get_Geometry(new Options()));
            if (points.Count == 0 || direction == null)
            {
                return;
            }
            first = points.OrderBy(p => p.DotProduct(direction)).First();
            second = points.OrderBy(p => p.DotProduct(direction)).Last();
        }

        /// <summary>
        /// Left/Right: the points farthest back and ahead along <paramref name="leftToRight"/>; Bottom/Top: along <paramref name="bottomToTop"/>.
        /// </summary>
        public static MostDistantPoints GetMostDistantPoints(List<XYZ> points, XYZ leftToRight, XYZ bottomToTop)
        {
            if (points == null || points.Count == 0)
            {
                return null;
            }
            return new MostDistantPoints
            {
                Left = points.OrderBy(p => p.DotProduct(leftToRight)).First(),
                Right = points.OrderBy(p => p.DotProduct(leftToRight)).Last(),
                Bottom = points.OrderBy(p => p.DotProduct(bottomToTop)).First(),
                Top = points.OrderBy(p => p.DotProduct(bottomToTop)).Last()
            };
        }

        private static List<XYZ> GetSolidPoints(GeometryElement geometry)
        {
            List<XYZ> points = new List<XYZ>();
            if (geometry == null)
            {
                return points;
            }
            foreach (GeometryObject o in geometry)
            {
                if (o is Solid solid)
                {
                    foreach (Edge edge in solid.Edges)
                    {
                        points.AddRange(edge.Tessellate());
                    }
                }
                else if (o is GeometryInstance instance)
                {
                    points.AddRange(GetSolidPoints(instance.GetInstanceGeometry()));
                }
            }
            return points;
        }
    }
}
