/*
 * Holds six named directions, taken from a Revit view or set by callers, plus alias properties
 * that read and write the same storage. The vectors can be rotated in place into another
 * coordinate system and read back as a FrameVectorBase.
 */
using Autodesk.Revit.DB;

using QuadaVan.Geometry;

namespace QuadaVan.GeometryAnalyzer.ValueObjects
{
    public class PositionVectors
    {
        public View View { get; set; }

        public XYZ Top { get; set; }

        public XYZ Bottom { get; set; }

        public XYZ Left { get; set; }

        public XYZ Right { get; set; }

        public XYZ Front { get; set; }

        public XYZ Back { get; set; }



        /// <summary>
        /// FenceSide, FenceSideOp, TopSide and TableSide hold no data of their own: writing one
        /// overwrites Top, Bottom, Front or Back respectively.
        /// </summary>
        public XYZ FenceSide
        {
            get { return Top; }
            set { Top = value; }
        }

        public XYZ FenceSideOp
        {
            get { return Bottom; }
            set { Bottom = value; }
        }

        public XYZ TopSide
        {
            get { return Front; }
            set { Front = value; }
        }

        public XYZ TableSide
        {
            get { return Back; }
            set { Back = value; }
        }


        public Transform AppliedTransform { get; set; }


        public PositionVectors()
        {
        }

        public PositionVectors(View v)
        {
            Top = v.UpDirection;
            Right = v.RightDirection;
            Front = v.ViewDirection;

            // The opposite directions are exact negations, so Bottom, Left and Back stay
            // consistent with the view's axes.
            Bottom = Top.Negate();
            Left = Right.Negate();
            Back = Front.Negate();
        }

        public void GetTransformTo(Transform linkedTransfom)
        {
            this.AppliedTransform = linkedTransfom;
            // Each non-null vector is rotated with OfVector, which ignores translation, and
            // repeated calls rotate again.
            if (Left != null)
                Left = linkedTransfom.OfVector(Left);
            if (Right != null)
                Right = linkedTransfom.OfVector(Right);
            if (Bottom != null)
                Bottom = linkedTransfom.OfVector(Bottom);
            if (Top != null)
                Top = linkedTransfom.OfVector(Top);
            if (Back != null)
                Back = linkedTransfom.OfVector(Back);
            if (Front != null)
                Front = linkedTransfom.OfVector(Front);
        }

        public FrameVectorBase FrameVectorsBase
        {
            get
            {
                // A new frame is built on every read from Top, Right and Front, and
                // AppliedTransform is not carried over.
                return new FrameVectorBase()
                {
                    BottomToTop = Top,
                    LeftToRight = Right,
                    Normal = Front
                };
            }
        }
    }
}
