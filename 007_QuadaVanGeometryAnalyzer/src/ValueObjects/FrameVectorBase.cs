/*
 * Keeps a local frame of three direction vectors, LeftToRight, BottomToTop and Normal. The frame
 * can be built from a Revit host object, a line, a transform or serialized vectors. Once built, it
 * can be turned into a Revit Transform, rotated into another coordinate system, or expanded into
 * six PositionVectors directions. GetTransformTo overwrites the vectors in place, so each call
 * moves the frame again from wherever it already is.
 */
using Autodesk.Revit.DB;

using QuadaVan.ElementUtils;
using QuadaVan.Geometry;
using QuadaVan.ElementUtils.StorageClasses;

namespace QuadaVan.GeometryAnalyzer.ValueObjects
{
    public class FrameVectorBase
    {
        public XYZ LeftToRight;
        public XYZ BottomToTop;
        public XYZ Normal;


        public Transform AppliedTransform { get; set; }


        public FrameVectorBase()
        {
        }

        public FrameVectorBase(HostObject frameFrameHost)
        {
            Normal = frameFrameHost.GetHostObjectNormal();
            BottomToTop = HostObjectUtilities.GetHostObjectBottomToTopVector(frameFrameHost);
            LeftToRight = HostObjectUtilities.GetHostObjectStartToEndDirectionFraming(frameFrameHost);

            // A host whose bottom-to-top vector points downward is turned over by negating both
            // BottomToTop and LeftToRight. Negating two axes leaves their cross product unchanged,
            // so the frame's handedness relative to the untouched Normal is kept.
            if (VectorUtils.IsVectorPointingToSide(BottomToTop, XYZ.BasisZ.Negate()))
            {
                BottomToTop = BottomToTop.Negate();
                LeftToRight = LeftToRight.Negate();
            }
        }

        public FrameVectorBase(FrameVectorBase frameVectorBase)
        {
            Normal = frameVectorBase.Normal;
            BottomToTop = frameVectorBase.BottomToTop;
            LeftToRight = frameVectorBase.LeftToRight;
        }

        //------------------------Framing's Transform System------------------------
        public Transform ToTransform()
        {
            // Identity gives a zero origin, so the result only rotates: X maps to LeftToRight, Y
            // to BottomToTop and Z to Normal.
            var frame = Transform.Identity;
            frame.set_Basis(0, LeftToRight);
            frame.set_Basis(1, BottomToTop);
            frame.set_Basis(2, Normal);

            return frame;
        }

        public Transform ToFlipedFrontViewTransform()
        {
            // Only the zero origin of this transform survives, because all three bases are
            // overwritten below.
            var frame = this.ToTransform();

            var leftToRight = LeftToRight.Negate();
            // Normal is recomputed so the flipped basis is right-handed: with LeftToRight (1,0,0)
            // and BottomToTop (0,0,1), the flipped X is (-1,0,0) and Z becomes (0,1,0).
            var normal = leftToRight.CrossProduct(BottomToTop);

            frame.set_Basis(0, leftToRight);
            frame.set_Basis(1, BottomToTop);
            frame.set_Basis(2, normal);

            return frame;
        }
        //-------------------------------------------------------------------------


        public static FrameVectorBase Create(XYZ n, XYZ leftToRight, XYZ bottomToTop)
        {
            try
            {
                FrameVectorBase result = new FrameVectorBase();
                result.Normal = n;
                result.BottomToTop = bottomToTop;
                result.LeftToRight = leftToRight;

                // Returns null, not a partial frame, when any of the three vectors is missing.
                if (result.Normal != null && result.BottomToTop != null && result.LeftToRight != null)
                    return result;
            }
            catch
            {
                return null;
            }
            return null;
        }

        /// <summary>
        /// Only OfVector is used, so the transform's translation is ignored, and calling this twice
        /// applies the rotation twice.
        /// </summary>
        public void GetTransformTo(Transform linkedTransfom)
        {
            this.AppliedTransform = linkedTransfom;
            if (LeftToRight != null)
                LeftToRight = linkedTransfom.OfVector(LeftToRight);

            if (BottomToTop != null)
                BottomToTop = linkedTransfom.OfVector(BottomToTop);

            if (Normal != null)
                Normal = linkedTransfom.OfVector(Normal);
        }

        public static FrameVectorBase CreateFrom(LayoutVectorsS serializableFrameVectors)
        {
            return new FrameVectorBase
            {
                LeftToRight = serializableFrameVectors.LRV.GetXYZ(),
                BottomToTop = serializableFrameVectors.BTV.GetXYZ(),
                Normal = serializableFrameVectors.NV.GetXYZ()
            };
        }

        public static FrameVectorBase FromTransform(Transform t, bool isFlippedFront = false)
        {
            var result = new FrameVectorBase();
            result.LeftToRight = t.BasisX;
            result.BottomToTop = t.BasisY;
            result.Normal = t.BasisZ;
            // These two assignments replace the two above, so the result is LeftToRight = BasisX,
            // BottomToTop = BasisZ and Normal = -BasisY. For the identity that gives (1,0,0),
            // (0,0,1) and (0,-1,0), which equals LeftToRight × BottomToTop.
            result.BottomToTop = t.BasisZ;
            result.Normal = t.BasisY.Negate();

            if (isFlippedFront)
            {
                var leftToRightFliped = result.LeftToRight.Negate();
                var normalFliped = leftToRightFliped.CrossProduct(result.BottomToTop);
                result.LeftToRight = leftToRightFliped;
                result.Normal = normalFliped;
            }

            return result;
        }

        public double GetBottomToTopSlopeWithGround()
        {
            // Angle from AngleUtils.GetRealAngle between BottomToTop and the vector
            // PointUtils.GetXYZWithZ builds from it with a Z argument of 0.
            return AngleUtils.GetRealAngle(PointUtils.GetXYZWithZ(BottomToTop, 0), BottomToTop);
        }

        /// <summary>
        /// Front and Back come from the normal argument, not from the stored Normal field, so the
        /// caller chooses which face is the front.
        /// </summary>
        public PositionVectors GetPV(XYZ normal)
        {
            return new PositionVectors
            {
                Left = LeftToRight.Negate(),
                Right = LeftToRight,
                Bottom = BottomToTop.Negate(),
                Top = BottomToTop,
                Back = normal.Negate(),
                Front = normal
            };
        }

        public static FrameVectorBase GetFormLine(Line line)
        {
            if (line != null)
            {
                // Normal is LeftToRight × BottomToTop, the same right-handed relation
                // FromTransform produces. A null line yields null.
                var bottomToTopOther = line.GetPerpendicularVectorToCurveUp();
                var leftToRightOther = line.Direction;
                var normalOther = leftToRightOther.CrossProduct(bottomToTopOther);
                return new FrameVectorBase()
                {
                    BottomToTop = bottomToTopOther,
                    LeftToRight = leftToRightOther,
                    Normal = normalOther
                };
            }
            return null;
        }
    }
}
