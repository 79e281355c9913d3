/*
 * Picks two dimension references along searchDirection. EdgeUtils supplies the two most distant
 * points. For each point, a planar face from allFacesByDirection that contains the point is used;
 * when no face is found, the point's end-point reference is used. The returned list always has two
 * entries, in the order of mdp0 then mdp1.
 */
using QuadaVan.Geometry;
using QuadaVan.Geometry.DataClasses;
using QuadaVan.GeometryAnalyzer.ValueObjects;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using QuadaVan.Utilities;
using QuadaVan.Geometry.Comparers;

namespace QuadaVan.GeometryAnalyzer.Analyzers
{
    public class DimensionAnalyzer
    {
        public List<FaceAndReference> GetPriorityByDirection(Document doc, Transform t, List<Face> allFaces, List<PlanarFace> allFacesByDirection, XYZ searchDirection)
        {
            List<FaceAndReference> facesAndReferences = new List<FaceAndReference>();
            PointAndItem mdp0, mdp1;
            EdgeUtils.GetMostDistantPointsByDirection(doc, allFaces, searchDirection, t, out mdp0, out mdp1);
            // Points are mapped through the inverse of t before the on-face test, so the faces are
            // compared in untransformed coordinates.
            var prioritizedFace0 = allFacesByDirection.Find(x => PointUtils.IsPointOnFace(x, ConvertEdgeP(mdp0.Point, t)));
            var prioritizedFace1 = allFacesByDirection.Find(x => PointUtils.IsPointOnFace(x, ConvertEdgeP(mdp1.Point, t)));
            if (prioritizedFace0 != null)
            {
                facesAndReferences.Add(new FaceAndReference(prioritizedFace0, t));
            }
            else
            {
                facesAndReferences.Add(new FaceAndReference(mdp0.GetEndPointReference(), mdp0));
            }

            if (prioritizedFace1 != null)
            {
                facesAndReferences.Add(new FaceAndReference(prioritizedFace1, t));
            }
            else
            {
                facesAndReferences.Add(new FaceAndReference(mdp1.GetEndPointReference(), mdp1));
            }
            return facesAndReferences;
        }

        public XYZ ConvertEdgeP(XYZ p, Transform t)
        {
            // With a null transform, the point is returned unchanged.
            if (t != null)
            {
                return t.Inverse.OfPoint(p);
            }
            return p;
        }
    }
}
