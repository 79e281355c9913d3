using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace QuadaVan.Geometry
{
    // Members of FaceUtils for faces of elements and parts, their normals and origins, faces compared, and the faces nearest to a line's ends.
    public static partial class FaceUtils
    {
        /// <summary>
        /// The face's normal at the middle of its parameter box.
        /// </summary>
        public static XYZ GetNormal(this Face face)
        {
            if (face is PlanarFace planarFace)
            {
                // A planar face has one normal everywhere, so no point is needed.
                return planarFace.FaceNormal;
            }
            BoundingBoxUV box = face.GetBoundingBox();
            // The middle of the UV box can fall outside a trimmed face; the normal is then taken
            // on the surface beyond its edges.
            return face.ComputeNormal(new UV((box.Min.U + box.Max.U) / 2, (box.Min.V + box.Max.V) / 2));
        }

        public static XYZ GetNormal(this Face face, Autodesk.Revit.DB.Transform t)
        {
            return GetNormal(face, t, true);
        }

        /// <summary>
        /// The face's normal taken through the transform (when there is one), normalized when asked.
        /// </summary>
        public static XYZ GetNormal(this Face face, Autodesk.Revit.DB.Transform t, bool normalize)
        {
            XYZ normal = GetNormal(face);
            if (t != null)
            {
                // OfVector applies the rotation and scale of the transform but not its
                // translation.
                normal = t.OfVector(normal);
            }
            return normalize ? normal.Normalize() : normal;
        }

        /// <summary>
        /// The origin of a planar face, else the point at the start of its parameter box.
        /// </summary>
        public static XYZ GetNotTransformedOrigin(this Face face)
        {
            if (face is PlanarFace planarFace)
            {
                return planarFace.Origin;
            }
            // The Min corner of the UV box can lie outside a trimmed face, on the surface beyond
            // its edges.
            return face.Evaluate(face.GetBoundingBox().Min);
        }

        public static List<Face> GetFacesAll(this Element element)
        {
            Autodesk.Revit.DB.Transform t = null;
            // Instance geometry is already in model coordinates, so the transform filled in here
            // is not needed and is dropped.
            return GetFaces(element.get_Geometry(new Options { ComputeReferences = true }), ref t, true);
        }

        /// <summary>
        /// The faces of the part's solids; <paramref name="t"/> gets the transform of its instance geometry.
        /// </summary>
        public static List<Face> GetFacesAll(this Part part, ref Autodesk.Revit.DB.Transform t, bool fineDetail)
        {
            Options options = new Options { ComputeReferences = true };
            if (fineDetail)
            {
                options.DetailLevel = ViewDetailLevel.Fine;
            }
            // A part's faces come from symbol geometry, so they are in symbol coordinates; t
            // carries the transform that maps them into the model.
            return GetFaces(part.get_Geometry(options), ref t);
        }

        private static List<Face> GetFaces(GeometryElement geometry, ref Autodesk.Revit.DB.Transform t, bool instanceGeometry = false)
        {
            List<Face> faces = new List<Face>();
            if (geometry == null)
            {
                return faces;
            }
            foreach (GeometryObject o in geometry)
            {
                // Solids with no faces are skipped.
                if (o is Solid solid && solid.Faces.Size > 0)
                {
                    faces.AddRange(solid.Faces.Cast<Face>());
                }
                else if (o is GeometryInstance instance)
                {
                    // Each instance met overwrites t, so the last one wins. Transforms of nested
                    // instances go into inner and are dropped.
                    t = instance.Transform;
                    Autodesk.Revit.DB.Transform inner = null;
                    faces.AddRange(GetFaces(instanceGeometry ? instance.GetInstanceGeometry() : instance.GetSymbolGeometry(), ref inner, instanceGeometry));
                }
            }
            return faces;
        }

        /// <summary>
        /// True for the same face, or two planar faces of the same area on the same plane facing the same way.
        /// </summary>
        public static bool IsFacesEqual(this Face a, Face b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }
            // Area is compared to 1e-6 square feet. Non-planar faces are equal only when they are
            // the same object.
            if (!(a is PlanarFace pa) || !(b is PlanarFace pb) || Math.Abs(a.Area - b.Area) > 0.000001)
            {
                return false;
            }
            // Project returns null when b's origin does not land on a; the lifted < then gives
            // false.
            return pa.FaceNormal.IsAlmostEqualTo(pb.FaceNormal) && Math.Abs(pa.FaceNormal.DotProduct(pb.Origin - pa.Origin)) < 0.0001
                && a.Project(GetNotTransformedOrigin(b))?.Distance < 0.0001;
        }

        /// <summary>
        /// The items nearest to the line's start and to its end point, in that order (fewer when there are no two).
        /// </summary>
        public static List<Tuple<Face, XYZ>> FindNearestFacesToLineEndPoints(Line line, List<Tuple<Face, XYZ>> items)
        {
            // A list of fewer than two items comes back as the same object, or null.
            if (items == null || items.Count < 2)
            {
                return items;
            }
            Tuple<Face, XYZ> nearStart = items.OrderBy(i => i.Item2.DistanceTo(line.GetEndPoint(0))).First();
            // Exclusion is by reference, so the end item always differs from the start item, even
            // when both lie nearest one end.
            Tuple<Face, XYZ> nearEnd = items.Where(i => i != nearStart).OrderBy(i => i.Item2.DistanceTo(line.GetEndPoint(1))).First();
            return new List<Tuple<Face, XYZ>> { nearStart, nearEnd };
        }
    }
}
