// Stand-in for Autodesk.Revit.DB.Plane (Revit cannot be had here): an origin and an orthonormal frame XVec, YVec, Normal.
using System;

namespace Autodesk.Revit.DB
{
    public partial class Plane
    {
        private Plane(XYZ origin, XYZ xVec, XYZ yVec, XYZ normal)
        {
            Origin = origin;
            XVec = xVec;
            YVec = yVec;
            Normal = normal;
        }

        public XYZ Origin { get; }

        public XYZ XVec { get; }

        public XYZ YVec { get; }

        public XYZ Normal { get; }

        public static Plane CreateByNormalAndOrigin(XYZ normal, XYZ origin)
        {
            var n = normal.Normalize();
            if (n.IsZeroLength())
            {
                throw new ArgumentException("The normal has zero length.", nameof(normal));
            }
            var x = (Math.Abs(n.Z) > 1 - 1e-6 ? XYZ.BasisY.CrossProduct(n) : XYZ.BasisZ.CrossProduct(n)).Normalize();
            return new Plane(origin, x, n.CrossProduct(x), n);
        }

        /// <summary>Revit demands two perpendicular, non-zero basis vectors; they are normalised here.</summary>
        public static Plane CreateByOriginAndBasis(XYZ origin, XYZ basisX, XYZ basisY)
        {
            var x = basisX.Normalize();
            var y = basisY.Normalize();
            if (x.IsZeroLength() || y.IsZeroLength() || Math.Abs(x.DotProduct(y)) > 1e-6)
            {
                throw new ArgumentException("The basis vectors must be non-zero and perpendicular.");
            }
            return new Plane(origin, x, y, x.CrossProduct(y));
        }

        public static Plane CreateByThreePoints(XYZ point1, XYZ point2, XYZ point3) =>
            CreateByNormalAndOrigin((point2 - point1).CrossProduct(point3 - point1), point1);

        /// <summary>The point's coordinates in the plane's frame and its signed distance along the normal.</summary>
        public void Project(XYZ point, out UV uv, out double distance)
        {
            var d = point - Origin;
            uv = new UV(d.DotProduct(XVec), d.DotProduct(YVec));
            distance = Math.Abs(d.DotProduct(Normal));
        }

        internal double SignedDistanceTo(XYZ point) => (point - Origin).DotProduct(Normal);

        internal XYZ ProjectPoint(XYZ point) => point - Normal * SignedDistanceTo(point);
    }
}
