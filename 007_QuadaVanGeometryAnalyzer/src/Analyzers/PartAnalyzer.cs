/*
 * Finds a part's front face through PartUtilities, using the frame's normal. From it, the class
 * builds either a profile model oriented by the frame's left-to-right and bottom-to-top vectors,
 * or the face profile as a plain curve list.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using QuadaVan.GeometryAnalyzer.ValueObjects;
using QuadaVan.ElementUtils.PartUtilities;
using QuadaVan.Geometry;
using QuadaVan.Geometry.DataClasses;
using QuadaVan.GeometryAnalyzer.Analyzers;

namespace QuadaVan.GeometryAnalyzer.Analyzers
{
    public static class PartAnalyzer
    {
        public static ProfileCurveModel GetPartProfileCurveModel(Part part, FrameVectorBase fv)
        {
            Face face = QuadaVan.ElementUtils.PartUtilities.PartUtilities.GetPartFrontFace(fv.Normal, part);
            // The `as` cast yields null when the front face is not planar.
            return (face as PlanarFace).GetFaceProfileModel(fv.LeftToRight, fv.BottomToTop);
        }

        public static List<Curve> GetPartProfile(Part part, FrameVectorBase fv)
        {
            var faces = QuadaVan.ElementUtils.PartUtilities.PartUtilities.GetPartFrontFace(fv.Normal, part);
            // Converts the face profile's CurveArray into a List.
            return CurveArrayUtils.ToList(faces.CalculateProfileFromFace());
        }
    }
}
