/*
 * Contract for a dovetail tenon base cut, given by two points, Point and PointOposite, and an
 * orientation.
 */
using Autodesk.Revit.DB;
using QuadaVan.Geometry;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.CutTypes
{
    public interface IDovatailTenonBaseCut
    {
        XYZ Point { get; set; }

        XYZ PointOposite { get; set; }

        VectorDirection Orientation { get; set; }

    }
}
