/*
 * Builds CNC-oriented position vectors for a family instance. TableSide starts as the facing
 * orientation, Right as the hand orientation and FenceSideOp as their normalized cross product,
 * while TopSide and FenceSide come from the negated Back and Bottom vectors and Left from the
 * negated Right. The four vectors other than Left and Right then get a quarter turn about Left,
 * and hand-flipped instances get a further half turn about FenceSide. Other elements yield null.
 */
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using QuadaVan.GeometryAnalyzer.ValueObjects;
using Autodesk.Revit.DB;
using System;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Implementations
{
    public class PositionVectorsCalculatorForDetailsInCncMachine : IPositionVectorsCalculator
    {
        public PositionVectors Calculate(Element element, Autodesk.Revit.DB.Transform t)
        {
            var beam = element as FamilyInstance;
            if (beam != null)
            {
                var positionVectors = new PositionVectors();
                positionVectors.TableSide = beam.FacingOrientation;
                positionVectors.TopSide = positionVectors.Back.Negate();

                positionVectors.Right = beam.HandOrientation;
                positionVectors.Left = positionVectors.Right.Negate();

                positionVectors.FenceSideOp = beam.FacingOrientation.CrossProduct(beam.HandOrientation).Normalize();
                positionVectors.FenceSide = positionVectors.Bottom.Negate();
                // A turn about Left leaves Left and Right unchanged, which is why only the other
                // four vectors are rotated; e.g. with Left (-1,0,0), a vector (0,0,1) becomes
                // (0,1,0).
                var tRotate = Transform.CreateRotation(positionVectors.Left, Math.PI / 2);
                positionVectors.TableSide = tRotate.OfVector(positionVectors.TableSide);
                positionVectors.TopSide = tRotate.OfVector(positionVectors.TopSide);
                positionVectors.FenceSideOp = tRotate.OfVector(positionVectors.FenceSideOp);
                positionVectors.FenceSide = tRotate.OfVector(positionVectors.FenceSide);
                if (beam.HandFlipped)
                {
                    var tHandFlip = Transform.CreateRotation(positionVectors.FenceSide, Math.PI); //Rotation by pi angle around the fence side
                    positionVectors.GetTransformTo(tHandFlip);
                    positionVectors.AppliedTransform = Transform.Identity;
                }
                return positionVectors;
            }

            return null;
        }
    }
}
