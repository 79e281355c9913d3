/*
 * Reads position vectors for a DirectShape from the transform of the first geometry instance among
 * its top-level geometry items: basis Y gives TableSide, basis Z gives Right and basis X gives
 * FenceSideOp, with TopSide, Left and FenceSide taken from the negated Back, Right and Bottom
 * vectors. No rotation is applied and the transform argument is unused. Null is returned for other
 * elements, missing geometry, or geometry with no instance.
 */
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using QuadaVan.GeometryAnalyzer.ValueObjects;
using QuadaVan.Geometry;
using Autodesk.Revit.DB;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Implementations
{
    public class PositionVectorsCalculatorForDirectShape: IPositionVectorsCalculator
    {
        public PositionVectors Calculate(Element element, Autodesk.Revit.DB.Transform t)
        {
            var ds = element as DirectShape;
            if (ds != null)
            {
                var geoElement = ds.GetGeometryElement();
                if (geoElement != null)
                {
                    // Only top-level items are scanned, and the loop returns at the first geometry
                    // instance, ignoring any later ones.
                    foreach (var geoItem in geoElement)
                    {
                        if (geoItem is GeometryInstance)
                        {
                            var geoInstance = geoItem as GeometryInstance;
                            if (geoInstance != null)
                            {
                                var positionVectors = new PositionVectors();
                                positionVectors.TableSide = geoInstance.Transform.BasisY;
                                positionVectors.TopSide = positionVectors.Back.Negate();

                                positionVectors.Right = geoInstance.Transform.BasisZ;
                                positionVectors.Left = positionVectors.Right.Negate();

                                positionVectors.FenceSideOp = geoInstance.Transform.BasisX;
                                positionVectors.FenceSide = positionVectors.Bottom.Negate();

                                return positionVectors;
                            }
                        }
                    }
                }
            }
            return null;
        }
    }
}
