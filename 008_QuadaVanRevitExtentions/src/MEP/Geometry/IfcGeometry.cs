using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

using QuadaVan.Revit.Extentions.Common.StorageClasses;

namespace QuadaVan.Revit.Extentions.MEP.Geometry
{
    /// <summary>
    /// Insertion data of cutting elements that come without MEP data (IFC elements: direct shapes or generic family
    /// instances): their axis, cross-section size and shape, found from their solids.
    /// </summary>
    public static class IfcGeometry
    {
        /// <summary>
        /// Ratio of a cylinder's volume to its bounding box's volume (π/4); a box gives 1.
        /// </summary>
        private const double RoundVolumeRatio = Math.PI / 4;

        /// <summary>
        /// The element's axis (its location curve when it has one and useLocationCurve, else the middle line of its
        /// bounding box along the longest side), the two other sides as its size, and round or rectangular by how
        /// much of the box its solids fill. Null when it has no solid, or, with requireElongated, when its longest
        /// side is not at least twice the next one (it is then no run of duct or pipe).
        /// </summary>
        public static InsertElementData GetInsertElementData(Element element, BuiltInCategory category, bool useLocationCurve, bool requireElongated)
        {
            List<Solid> solids = GetSolids(element);
            if (solids.Count == 0)
                return null;

            XYZ min = null;
            XYZ max = null;
            foreach (Solid solid in solids)
            {
                BoundingBoxXYZ box = solid.GetBoundingBox();
                XYZ boxMin = box.Transform.OfPoint(box.Min);
                XYZ boxMax = box.Transform.OfPoint(box.Max);
                min = min == null ? boxMin : new XYZ(Math.Min(min.X, Math.Min(boxMin.X, boxMax.X)), Math.Min(min.Y, Math.Min(boxMin.Y, boxMax.Y)), Math.Min(min.Z, Math.Min(boxMin.Z, boxMax.Z)));
                max = max == null ? boxMax : new XYZ(Math.Max(max.X, Math.Max(boxMin.X, boxMax.X)), Math.Max(max.Y, Math.Max(boxMin.Y, boxMax.Y)), Math.Max(max.Z, Math.Max(boxMin.Z, boxMax.Z)));
            }

            double[] sides = { max.X - min.X, max.Y - min.Y, max.Z - min.Z };
            int axis = Array.IndexOf(sides, sides.Max());
            double[] section = sides.Where((x, i) => i != axis).ToArray();
            if (requireElongated && sides[axis] < 2 * section.Max())
                return null;

            XYZ center = (min + max) / 2;
            XYZ direction = axis == 0 ? XYZ.BasisX : axis == 1 ? XYZ.BasisY : XYZ.BasisZ;
            var data = new InsertElementData
            {
                Category = category,
                CreatedFrom = element,
                LocationPoints = new PointsPair(center - direction * (sides[axis] / 2), center + direction * (sides[axis] / 2))
            };
            if (useLocationCurve && element.Location is LocationCurve locationCurve && locationCurve.Curve is Line line)
            {
                data.LocationPoints = new PointsPair(line.GetEndPoint(0), line.GetEndPoint(1));
            }

            double boxVolume = sides[0] * sides[1] * sides[2];
            double fill = boxVolume > 0 ? solids.Sum(x => x.Volume) / boxVolume : 1;
            bool round = Math.Abs(section[0] - section[1]) < 1e-6 && Math.Abs(fill - RoundVolumeRatio) < Math.Abs(fill - 1);
            data.Shape = round ? Shape.Round : Shape.Rectangular;
            data.Dimention0 = section.Max();
            data.Dimention1 = round ? 0 : section.Min();
            return data;
        }

        private static List<Solid> GetSolids(Element element)
        {
            var solids = new List<Solid>();
            GeometryElement geometry = element.get_Geometry(new Options());
            if (geometry == null)
                return solids;
            foreach (GeometryObject item in geometry)
            {
                if (item is Solid solid && solid.Volume > 0)
                    solids.Add(solid);
                else if (item is GeometryInstance instance)
                    solids.AddRange(instance.GetInstanceGeometry().OfType<Solid>().Where(x => x.Volume > 0));
            }
            return solids;
        }
    }
}
