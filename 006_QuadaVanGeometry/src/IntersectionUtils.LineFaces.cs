/*
 * Finds the points where a line crosses faces and pairs each point with the face it lies on.
 * FindIntersectionsMethodEPP gathers the faces of an element's solids through GetElementFaces,
 * which descends into geometry instances. It then asks GetIntersections for each face's crossings
 * and fills the face list and point list in step, so index i of one matches index i of the other.
 * GetIntersectingFaces does the same pairing for a given face list, as tuples.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace QuadaVan.Geometry
{
    // Members of IntersectionUtils for the points where a line meets faces, those of an element's geometry or of a list.
    public static partial class IntersectionUtils
    {
        /// <summary>
        /// The points where the line meets the faces of the element's geometry; <paramref name="faces"/> gets the face
        /// of each point (same order); faces and points are in model coordinates, so <paramref name="transform"/> is null.
        /// </summary>
        public static List<XYZ> FindIntersectionsMethodEPP(Line line, Element element, ref List<Face> faces, Autodesk.Revit.ApplicationServices.Application app, ref Autodesk.Revit.DB.Transform transform)
        {
            // The caller's list is replaced rather than appended to, so faces and points start
            // empty together and stay the same length.
            faces = new List<Face>();
            List<XYZ> points = new List<XYZ>();
            Autodesk.Revit.DB.Transform t = null;
            List<Face> allFaces = GetElementFaces(element.get_Geometry(new Options { ComputeReferences = true }), ref t);
            // Reported as null because GetInstanceGeometry already puts instance faces in model
            // coordinates.
            transform = null;
            Line local = line;
            foreach (Face face in allFaces)
            {
                foreach (XYZ point in GetIntersections(local, face))
                {
                    // A face met twice, such as a curved one, is added once per point, which keeps
                    // the index pairing.
                    faces.Add(face);
                    points.Add(point);
                }
            }
            return points;
        }

        public static IEnumerable<XYZ> GetIntersections(Line line, FamilyInstance instance, ref List<Face> faces)
        {
            List<Face> found = null;
            Autodesk.Revit.DB.Transform t = null;
            List<XYZ> points = FindIntersectionsMethodEPP(line, instance, ref found, null, ref t);
            faces = found;
            return points;
        }

        public static List<XYZ> GetIntersections(Line line, Face face)
        {
            List<XYZ> points = new List<XYZ>();
            // Only an Overlap result with a result array gives points; any other outcome returns
            // an empty list.
            if (face.Intersect(line, out IntersectionResultArray results) == SetComparisonResult.Overlap && results != null)
            {
                foreach (IntersectionResult result in results)
                {
                    points.Add(result.XYZPoint);
                }
            }
            return points;
        }

        public static List<Tuple<Face, XYZ>> GetIntersectingFaces(Line line, List<Face> faces)
        {
            // Tuples follow the face list order, then each face's own point order; a face the line
            // misses adds none.
            return faces.SelectMany(f => GetIntersections(line, f).Select(p => new Tuple<Face, XYZ>(f, p))).ToList();
        }

        private static List<Face> GetElementFaces(GeometryElement geometry, ref Autodesk.Revit.DB.Transform t)
        {
            List<Face> faces = new List<Face>();
            if (geometry == null)
            {
                // Null geometry gives an empty list rather than an error.
                return faces;
            }
            foreach (GeometryObject o in geometry)
            {
                if (o is Solid solid)
                {
                    // Only solids and geometry instances add faces; curves, meshes and other
                    // objects are skipped.
                    faces.AddRange(solid.Faces.Cast<Face>());
                }
                else if (o is GeometryInstance instance)
                {
                    // t ends as the transform of the last instance met at this level; nested
                    // instances write to their own inner variable.
                    t = instance.Transform;
                    Autodesk.Revit.DB.Transform inner = null;
                    faces.AddRange(GetElementFaces(instance.GetInstanceGeometry(), ref inner));
                }
            }
            return faces;
        }
    }
}
